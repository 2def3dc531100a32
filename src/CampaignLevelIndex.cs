/*
 * Converts between a campaign-and-level pair and one running level number across campaigns. Levels
 * count from 1 within each campaign, and campaigns follow enum order. Counts come from
 * The.campaigns, or from the config's levelCountDict when asked. It also steps to the next or
 * previous level, crossing into the nearest campaign that has levels.
 */
using System;

public class CampaignLevelIndex
{
    public Campaign campaign;
    public int levelIndex;

    public CampaignLevelIndex(Campaign campaign, int levelIndex)
    {
        this.campaign = campaign;
        this.levelIndex = levelIndex;
    }

    /// <summary>
    /// Uses the config count when asked for and present, otherwise the holder's highest level
    /// index.
    /// </summary>
    static int GetCount(Campaign campaign, bool fromConfig)
    {
        int count;
        if (fromConfig && The.config.levelCountDict.TryGetValue(campaign, out count))
        {
            return count;
        }
        return The.campaigns.GetLevelCount(campaign);
    }

    public int GetTotalIndex()
    {
        return GetLevelNumber(campaign, levelIndex);
    }

    /// <summary>
    /// Adds the level counts of every earlier campaign. With 20 levels in FirstCampaign,
    /// (SecondCampaign, 5) gives 25. levelIndex is not range-checked.
    /// </summary>
    public static int GetLevelNumber(Campaign campaign, int levelIndex)
    {
        int total = levelIndex;
        foreach (Campaign c in Enum.GetValues(typeof(Campaign)))
        {
            if (c != Campaign.None && c < campaign)
            {
                total += GetCount(c, false);
            }
        }
        return total;
    }

    /// <summary>
    /// Walks campaigns in order, subtracting their counts. With counts 20 and 30, total 25 passes
    /// FirstCampaign (25 &gt; 20, leaving 5) and gives (SecondCampaign, 5), while total 20 gives
    /// (FirstCampaign, 20).
    /// </summary>
    public static CampaignLevelIndex GetCampaignLevelIndex(int totalIndex, bool fromConfig = false)
    {
        int left = totalIndex;
        Campaign last = Campaign.FirstCampaign;
        foreach (Campaign c in Enum.GetValues(typeof(Campaign)))
        {
            if (c == Campaign.None)
            {
                continue;
            }
            int count = GetCount(c, fromConfig);
            if (left <= count)
            {
                return new CampaignLevelIndex(c, left);
            }
            // Campaigns with no levels are passed over without becoming last.
            if (count > 0)
            {
                left -= count;
                last = c;
            }
        }
        // Past the end, the remainder extends the last campaign with levels. With counts 20 and
        // 30, total 60 gives (SecondCampaign, 40).
        return new CampaignLevelIndex(last, GetCount(last, fromConfig) + left);
    }

    public static CampaignLevelIndex ConstructValidLevelIndex(Campaign campaign, int levelIndex)
    {
        if (campaign == Campaign.None || The.campaigns.GetLevelCount(campaign) == 0)
        {
            return null;
        }
        // Clamps to 1..count: with 20 levels, 25 becomes 20 and 0 becomes 1.
        int index = Math.Max(1, Math.Min(levelIndex, The.campaigns.GetLevelCount(campaign)));
        return new CampaignLevelIndex(campaign, index);
    }

    public static CampaignLevelIndex GetNextLevelConfig(Campaign campaign, int levelIndex)
    {
        if (levelIndex < The.campaigns.GetLevelCount(campaign))
        {
            return new CampaignLevelIndex(campaign, levelIndex + 1);
        }
        Campaign next = The.campaignSetup.GetNextCampaign(campaign);
        if (next == Campaign.None)
        {
            // At the last level of the final campaign with levels, the result stays on that level.
            return ConstructValidLevelIndex(campaign, levelIndex);
        }
        return new CampaignLevelIndex(next, 1);
    }

    public static CampaignLevelIndex GetPrevLevelIndex(Campaign campaign, int levelIndex)
    {
        if (levelIndex > 1)
        {
            return new CampaignLevelIndex(campaign, levelIndex - 1);
        }
        Campaign prev = The.campaignSetup.GetPrevCampaign(campaign);
        if (prev == Campaign.None)
        {
            // At level 1 of the first campaign with levels, the result stays at level 1.
            return new CampaignLevelIndex(campaign, 1);
        }
        return new CampaignLevelIndex(prev, The.campaigns.GetLevelCount(prev));
    }

    public override string ToString()
    {
        return campaign + "/" + levelIndex;
    }
}
