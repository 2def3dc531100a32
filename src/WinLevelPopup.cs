// The popup shown when a level is won (stars, score, next).
using System;

public class WinLevelPopup : IngamePopup
{
    public UILabel Score;
    public UILabel Stars;
    public UIButton NextButton;

    public static void ShowPopup(Action onClose)
    {
        WinLevelPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(WinLevelPopup)) as WinLevelPopup;
        // Without a caller action, closing loads the world map.
        popup.onClose = onClose ?? The.scenesLogic.LoadWorldMapScene;
        LevelParameters parameters = The.level.levelParameters;
        int score = The.gameLogic.score;
        popup.Score.text = score.ToString();
        // Stars are worked out from the level's campaign, its index and this score, and shown
        // through a localized format.
        popup.Stars.text = string.Format(Localization.Get("CollectedStars"), ProgressLogic.GetStars(parameters.campaign, parameters.index, score));
        popup.StartAnimation();
        // Requests the automatic win ad with a callback that does nothing.
        UnityAdManager.ShowAd(VideoAdsPlace.WinLevelAuto, delegate { });
    }

    protected override void ManualStart()
    {
        // Next swaps the close action for loading the next unlocked level, replacing whatever
        // ShowPopup set, and then closes.
        EventDelegate.Set(NextButton.onClick, () =>
        {
            onClose = The.scenesLogic.LoadNextUnlockedLevel;
            Close();
        });
    }
}
