// The popup shown when a level is lost (a life lost, retry).
using System;

public class LiveLostPopup : IngamePopup
{
    public UILabel Reason;
    public UILabel Lives;
    public UIButton RetryButton;

    public static void ShowPopup(LostCondition lostCondition, Action closeButtonAction)
    {
        LiveLostPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LiveLostPopup)) as LiveLostPopup;
        // With no close action given, closing goes to the world map.
        popup.onClose = closeButtonAction ?? The.scenesLogic.LoadWorldMapScene;
        popup.Reason.text = The.level.GetLostTargetText(lostCondition);
        // Shows the lives count as it stands when the popup opens.
        popup.Lives.text = string.Format(Localization.Get("LivesLeft"), Wealth.Get(WealthType.LIVES));
        popup.StartAnimation();
        // Also asks for the lose-level video ad, with an empty callback.
        UnityAdManager.ShowAd(VideoAdsPlace.LoseLevelAuto, delegate { });
    }

    protected override void ManualStart()
    {
        EventDelegate.Set(RetryButton.onClick, () =>
        {
            // Retry replaces the close action with Replay before closing, so closing after Retry
            // replays the level instead of running the earlier action.
            onClose = The.scenesLogic.Replay;
            Close();
        });
    }
}
