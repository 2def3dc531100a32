// The popup telling the mission of a level before it starts.
using System;

public class MissionPopup : IngamePopup
{
    public UILabel Target;
    public UILabel Limit;
    public UIButton PlayButton;

    /// <summary>
    /// Fills the preloaded popup with the level's full target text, then sets the limit line
    /// through a localized format string. A move-limited level shows the game's move limit and any
    /// other level shows the time left. The popup is then animated in.
    /// </summary>
    public static void ShowPopup(LevelConfig level, Action onClose)
    {
        MissionPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(MissionPopup)) as MissionPopup;
        popup.onClose = onClose;
        popup.Target.text = level.GetFullTargetText();
        popup.Limit.text = level.IsMoveLimit
            ? string.Format(Localization.Get("MissionMoves"), The.gameLogic.MoveLimit)
            : string.Format(Localization.Get("MissionTime"), The.gameLogic.TimeLeft);
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        // The play button does nothing beyond closing the popup.
        EventDelegate.Set(PlayButton.onClick, Close);
    }
}
