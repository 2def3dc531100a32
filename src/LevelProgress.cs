/*
 * Saved state of one level, which starts Locked and with stars at -1 for not yet set; UnlockLevel
 * moves only Locked to Unlocked, so a completed level never goes back.
 */
using System;

[Serializable]
public class LevelProgress
{
    public LevelStatus state = LevelStatus.Locked;
    public int MaxScores;
    public int stars = -1;
    public int TimesFailed;

    public void UnlockLevel()
    {
        if (state == LevelStatus.Locked)
        {
            state = LevelStatus.Unlocked;
        }
    }

    public bool StarsInitialized()
    {
        return stars >= 0;
    }
}
