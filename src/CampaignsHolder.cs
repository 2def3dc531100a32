/*
 * Stores level configs by campaign and level index, with each campaign's levels sorted by index. A
 * campaign's level count is its highest index, not the number of entries, so gaps count: indices
 * 1, 2 and 5 give 5. Picking the highest campaign uses enum order.
 */
using System.Collections.Generic;
using System.Linq;

public class CampaignsHolder
{
    readonly Dictionary<Campaign, SortedDictionary<int, LevelConfigAbstract>> levels = new Dictionary<Campaign, SortedDictionary<int, LevelConfigAbstract>>();

    public void Clear()
    {
        levels.Clear();
    }

    public void Set(Campaign campaign, int index, LevelConfigAbstract level)
    {
        SortedDictionary<int, LevelConfigAbstract> campaignLevels;
        if (!levels.TryGetValue(campaign, out campaignLevels))
        {
            campaignLevels = new SortedDictionary<int, LevelConfigAbstract>();
            levels.Add(campaign, campaignLevels);
        }
        // Setting the same index again replaces the earlier config.
        campaignLevels[index] = level;
    }

    public LevelConfigAbstract GetLevel(Campaign campaign, int index)
    {
        SortedDictionary<int, LevelConfigAbstract> campaignLevels;
        LevelConfigAbstract level;
        if (levels.TryGetValue(campaign, out campaignLevels) && campaignLevels.TryGetValue(index, out level))
        {
            return level;
        }
        // Null when either the campaign or the index is missing.
        return null;
    }

    public int GetLevelCount(Campaign campaign)
    {
        SortedDictionary<int, LevelConfigAbstract> campaignLevels;
        return levels.TryGetValue(campaign, out campaignLevels) && campaignLevels.Count > 0 ? campaignLevels.Keys.Max() : 0;
    }

    public int GetCampaignCount()
    {
        // Counts campaigns with at least one stored entry.
        return levels.Count(kv => kv.Value.Count > 0);
    }

    public IEnumerable<LevelConfigAbstract> GetAllLevels()
    {
        // Campaigns in enum order, levels by index, null entries dropped.
        return levels.OrderBy(kv => kv.Key).SelectMany(kv => kv.Value.Values).Where(l => l != null);
    }

    public Campaign GetMaxCampaignFromList(List<Campaign> campaigns)
    {
        return campaigns.Count > 0 ? campaigns.Max() : Campaign.None;
    }

    public Campaign GetMaxCampaignFromListWithLevels(Dictionary<Campaign, CampaignInfo> campaignInfos)
    {
        // A campaign qualifies only when its info exists, lastLevel is above zero and the holder
        // has levels for it.
        List<Campaign> withLevels = campaignInfos.Where(kv => kv.Value != null && kv.Value.lastLevel > 0 && GetLevelCount(kv.Key) > 0).Select(kv => kv.Key).ToList();
        return GetMaxCampaignFromList(withLevels);
    }

    public int GetMaxTotalIndexFromListWithLevels(Dictionary<Campaign, CampaignInfo> campaignInfos)
    {
        Campaign campaign = GetMaxCampaignFromListWithLevels(campaignInfos);
        // The running number of the furthest campaign's last level. With 20 levels in
        // FirstCampaign and SecondCampaign at lastLevel 3, the result is 23; with no qualifying
        // campaign it is 0.
        return campaign == Campaign.None ? 0 : CampaignLevelIndex.GetLevelNumber(campaign, campaignInfos[campaign].lastLevel);
    }
}
