/*
 * An NGUI level button that shows the level's number, stars, lock and state textures from campaign
 * data and progress, and starts the level when clicked. The button hides itself when the campaign
 * has no level at its index.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelButtonNewNGUI : LevelButtonNew
{
    public UILabel levelLabel;
    public List<GameObject> stars = new List<GameObject>();
    public GameObject lockedObject;

    /// <summary>
    /// Sets the indices and redraws at once, so no separate sync call is needed.
    /// </summary>
    public void PreSetCampaignAndLevelIndex(Campaign newCampaign, int newLevelIndex, int newSubLevelIndex)
    {
        campaign = newCampaign;
        levelIndex = newLevelIndex;
        subLevelIndex = newSubLevelIndex;
        Sync();
    }

    LevelConfigAbstract GetLevel()
    {
        return The.campaigns.GetLevel(campaign, levelIndex);
    }

    void Sync()
    {
        LevelConfigAbstract level = GetLevel();
        NGUITools.SetActiveSelf(gameObject, level != null);
        if (level == null)
        {
            return;
        }
        // Renames the object to "Level", the campaign name and the index, for example Level plus
        // campaign plus 4.
        name = "Level" + campaign + levelIndex;
        LevelProgress progress = ProgressLogic.GetLevelProgress(campaign, levelIndex);
        if (levelLabel != null)
        {
            levelLabel.text = level.levelParameters.indexTotal.ToString();
        }
        // Stars show only for completed levels. With 2 earned, entries 0 and 1 are active and the
        // rest hidden.
        int starCount = progress.state == LevelStatus.Completed ? ProgressLogic.GetStars(level) : 0;
        for (int i = 0; i < stars.Count; i++)
        {
            if (stars[i] != null)
            {
                NGUITools.SetActiveSelf(stars[i], i < starCount);
            }
        }
        if (lockedObject != null)
        {
            NGUITools.SetActiveSelf(lockedObject, progress.state == LevelStatus.Locked);
        }
        if (textureOnCompleted != null)
        {
            NGUITools.SetActiveSelf(textureOnCompleted, progress.state == LevelStatus.Completed);
        }
        if (textureOnActive != null)
        {
            NGUITools.SetActiveSelf(textureOnActive, progress.state == LevelStatus.Unlocked);
        }
    }

    /// <summary>
    /// Both fly methods place the button at the position immediately.
    /// </summary>
    public void FlyIn(Vector3 position)
    {
        transform.localPosition = position;
    }

    public void FlyAway(Vector3 position)
    {
        transform.localPosition = position;
    }

    void OnClick()
    {
        // Clicks are ignored while any popup is open, and locked levels do not load.
        if (IngamePopupGeneral.PopupsShown())
        {
            return;
        }
        LevelConfigAbstract level = GetLevel();
        if (level != null && ProgressLogic.GetLevelProgress(campaign, levelIndex).state != LevelStatus.Locked)
        {
            GlobalLogic.CheckGameKind();
            The.scenesLogic.LoadLevel(level);
        }
    }
}
