/*
 * Shows the end-of-game popup with a focused more-games button. When no such popup prefab exists,
 * it falls back to a ConfirmPopup that shows the localized completed header and description,
 * separated by a blank line.
 */
using UnityEngine;

public class CompletedGamePopup : IngamePopup {

    [Required]
    public MoreGamesButton moreGames;

    public static bool PopupExists() {
        return PopupManager.PopupExists(typeof(CompletedGamePopup));
    }

    public static void ShowPopup() {
        if (PopupExists()) {
            var popup = PrefabLibrary.GetPreloadedPopup(typeof(CompletedGamePopup)) as CompletedGamePopup;
            popup.StartAnimation();
            if (popup.moreGames != null) {
                AutoFocusButton.Set(popup.moreGames.gameObject);
            }
        } else {
            ConfirmPopup.ShowPopup(
                Localization.Get("GameCompletedHeader")+"\n\n"+
                Localization.Get("GameCompletedDescr"));
        }
    }
}
