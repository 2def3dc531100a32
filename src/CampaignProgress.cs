/*
 * Serializable per-campaign progress: LevelProgress records keyed by level index, created on first
 * request, plus the highest index ever unlocked.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CampaignProgress
{
    public Dictionary<int, LevelProgress> levelProgress = new Dictionary<int, LevelProgress>();
    public int maxUnlockedLevelIndex;

    /// <summary>
    /// Even a read adds an empty record when the index is missing.
    /// </summary>
    public LevelProgress GetLevelProgress(int index)
    {
        LevelProgress progress;
        if (!levelProgress.TryGetValue(index, out progress))
        {
            progress = new LevelProgress();
            levelProgress.Add(index, progress);
        }
        return progress;
    }

    public void UnlockLevel(int index)
    {
        GetLevelProgress(index).UnlockLevel();
        // maxUnlockedLevelIndex only ever grows.
        if (index > maxUnlockedLevelIndex)
        {
            maxUnlockedLevelIndex = index;
        }
    }

    public bool IsLevelUnlocked(int index)
    {
        LevelProgress progress;
        // Creates no record; a missing index counts as locked.
        return levelProgress.TryGetValue(index, out progress) && progress.state != LevelStatus.Locked;
    }
}
