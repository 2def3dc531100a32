/*
 * Static rules over the saved progress in The.progress and the level data in The.campaigns. They
 * read level and campaign state, count stars, unlock and complete levels, find where the player
 * stands and keep the challenge list. SetLevelCompleted updates the level and may unlock the next
 * level, or the next campaign's first level, through UnlockLevel; then it notifies listeners and
 * saves to the server. Several lookups return fresh default objects when they find nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;

public static class ProgressLogic
{
    public static CampaignProgress GetCampaignProgress(Campaign campaign)
    {
        return The.progress.GetCampaignProgress(campaign);
    }

    public static LevelProgress GetLevelProgress(Campaign campaign, int index)
    {
        LevelProgress progress;
        // With no progress or no entry, a fresh Locked LevelProgress is returned. It is not
        // stored, so changes made to it are lost.
        if (The.progress != null && GetCampaignProgress(campaign).levelProgress.TryGetValue(index, out progress))
        {
            return progress;
        }
        return new LevelProgress();
    }

    public static LevelRequirements GetRequirements(Campaign campaign, int index)
    {
        LevelConfigAbstract level = The.campaigns.GetLevel(campaign, index);
        // A missing level gives empty requirements, which IsEmpty treats as none.
        return level != null ? level.GetRequirements() : new LevelRequirements();
    }

    public static int GetTotalCompletedLevelsCount(ProgressAbstract progress)
    {
        int count = 0;
        foreach (CampaignProgress campaignProgress in progress.ProgressByCampaign.Values)
        {
            foreach (LevelProgress levelProgress in campaignProgress.levelProgress.Values)
            {
                // Counts Completed levels across every campaign.
                if (levelProgress.state == LevelStatus.Completed)
                {
                    count++;
                }
            }
        }
        return count;
    }

    public static bool IsLevelCompleted(LevelConfigAbstract level)
    {
        return GetLevelProgress(level.levelParameters.campaign, level.levelParameters.index).state == LevelStatus.Completed;
    }

    public static int GetStars(Campaign campaign, int index, int score)
    {
        LevelConfigAbstract level = The.campaigns.GetLevel(campaign, index);
        if (level == null || score <= 0)
        {
            // A missing level or a score of zero or less gives 0 stars.
            return 0;
        }
        int stars = 0;
        // Keeps the highest star count whose threshold the score meets. Under LevelConfig's rule
        // with TargetScore 1000 and 3 stars, a score of 2500 meets the thresholds for 1 and 2 and
        // gets 2.
        for (int i = 1; i <= The.setup.maxStars; i++)
        {
            if (score >= level.GetNeededScoreFor(i))
            {
                stars = i;
            }
        }
        // Any positive score earns at least 1 star, so a score of 400 against a 1000 threshold
        // still gets 1.
        return Math.Max(1, stars);
    }

    public static int GetStars(LevelConfigAbstract level)
    {
        // Stars of -1, meaning not yet set, are reported as 0.
        return Math.Max(0, GetLevelProgress(level.levelParameters.campaign, level.levelParameters.index).stars);
    }

    public static void UnlockLevel(Campaign campaign, int index)
    {
        // An index past the campaign's last level moves on to level 1 of the next campaign; when
        // there is no next campaign, nothing is unlocked.
        if (index > The.campaigns.GetLevelCount(campaign))
        {
            Campaign next = The.campaignSetup.GetNextCampaign(campaign);
            if (next == Campaign.None)
            {
                return;
            }
            campaign = next;
            index = 1;
        }
        GetCampaignProgress(campaign).UnlockLevel(index);
        GuiBase.UpdateResourceListeners(ResourceType.Campaigns, "UnlockLevel");
    }

    public static void SetLevelCompleted(Campaign campaign, int index, int score)
    {
        CampaignProgress campaignProgress = GetCampaignProgress(campaign);
        LevelProgress levelProgress = campaignProgress.GetLevelProgress(index);
        levelProgress.state = LevelStatus.Completed;
        // The best score is kept, and stars come from that best score and are never lowered; an
        // unset -1 is replaced by the computed count.
        levelProgress.MaxScores = Math.Max(levelProgress.MaxScores, score);
        levelProgress.stars = Math.Max(levelProgress.stars, GetStars(campaign, index, levelProgress.MaxScores));
        campaignProgress.UnlockLevel(index);
        // The next level is unlocked here when this was the last level, which moves on to the next
        // campaign, or when the next level has no star or key requirement.
        if (index >= The.campaigns.GetLevelCount(campaign) || GetRequirements(campaign, index + 1).IsEmpty())
        {
            UnlockLevel(campaign, index + 1);
        }
        // Campaign completion is reported only when a payment service exists.
        if (index >= The.campaigns.GetLevelCount(campaign) && The.paymentService != null)
        {
            Integration.ReportCampaignCompleted(campaign);
        }
        GuiBase.UpdateResourceListeners(ResourceType.Star, "SetLevelCompleted");
        Saves.SaveProgressToServer();
    }

    public static CampaignLevelIndex GetMaxUnlockedLevelAndCampaign()
    {
        CampaignLevelIndex result = null;
        if (The.progress != null)
        {
            foreach (KeyValuePair<Campaign, CampaignProgress> kv in The.progress.ProgressByCampaign)
            {
                int count = The.campaigns.GetLevelCount(kv.Key);
                // A completed campaign counts as one past its end, e.g. 21 for 20 levels;
                // otherwise the unlocked index is capped at the level count.
                int index = IsCampaignCompleted(kv.Key) ? count + 1 : Math.Min(kv.Value.maxUnlockedLevelIndex, count);
                // Of all campaigns with a positive index, the one with the highest enum value
                // wins; with none, the result is level 1 of the first campaign.
                if (index > 0 && (result == null || kv.Key > result.campaign))
                {
                    result = new CampaignLevelIndex(kv.Key, index);
                }
            }
        }
        return result ?? new CampaignLevelIndex(Campaign.FirstCampaign, 1);
    }

    public static Campaign GetMaxUnlockedCampaign(LevelType levelType)
    {
        return GetMaxUnlockedLevelAndCampaign().campaign;
    }

    public static CampaignLevelIndex GetCurrentLevelAndCampaign()
    {
        // While a level is loaded, its own placement is used instead of the saved progress.
        if (The.levelAbstract != null)
        {
            return new CampaignLevelIndex(The.levelAbstract.levelParameters.campaign, The.levelAbstract.levelParameters.index);
        }
        return GetMaxUnlockedLevelAndCampaign();
    }

    public static LevelConfigAbstract GetNextUnlockedLevel()
    {
        // The fallback scans levels in GetAllLevels order and returns null when none is Unlocked.
        CampaignLevelIndex index = GetMaxUnlockedLevelAndCampaign();
        // past the last campaign's end (a level added to an earlier campaign): the first level still to play
        return The.campaigns.GetLevel(index.campaign, index.levelIndex)
            ?? The.campaigns.GetAllLevels().FirstOrDefault(l => GetLevelProgress(l.levelParameters.campaign, l.levelParameters.index).state == LevelStatus.Unlocked);
    }

    public static bool IsCampaignCompleted(Campaign campaign)
    {
        int count = The.campaigns.GetLevelCount(campaign);
        // Only the last level is checked; a campaign with no levels never counts as completed.
        return count > 0 && GetLevelProgress(campaign, count).state == LevelStatus.Completed;
    }

    public static bool IsGameCompleted()
    {
        // True when there are no levels; otherwise it stops at the first level that is not
        // completed.
        foreach (LevelConfigAbstract level in The.campaigns.GetAllLevels())
        {
            if (!IsLevelCompleted(level))
            {
                return false;
            }
        }
        return true;
    }

    public static void AssignBoughtStars(int stars)
    {
        // Bought stars go to a separate bonus counter, not to any level.
        The.progress.bonusStars += stars;
        GuiBase.UpdateResourceListeners(ResourceType.Star, "AssignBoughtStars");
    }

    public static void StartCampaign(Campaign campaign)
    {
        The.scenesLogic.SetCurrentWorldmapCampaign(campaign);
        The.scenesLogic.LoadWorldMapScene();
    }

    public static void StartMaxCampaign()
    {
        StartCampaign(GetMaxUnlockedCampaign(LevelType.Normal));
    }

    public static void InvalidateChallenges()
    {
        // Calling this, then AddChallenge for each current event, then CleanupChallenges leaves
        // exactly the challenges for those events.
        foreach (Challenge challenge in The.progress.Challenges)
        {
            challenge.valid = false;
        }
    }

    public static void AddChallenge(ChallengeEvent challengeEvent)
    {
        // Challenges are matched by event id, so a repeated event updates one entry and overwrites
        // its startTo.
        Challenge challenge = The.progress.Challenges.Find(c => c.eventId == challengeEvent.id);
        if (challenge == null)
        {
            challenge = new Challenge { eventId = challengeEvent.id };
            The.progress.Challenges.Add(challenge);
        }
        challenge.startTo = challengeEvent.startTo;
        challenge.valid = true;
    }

    public static void CleanupChallenges()
    {
        The.progress.Challenges.RemoveAll(c => !c.valid);
    }
}
