using UnityEngine;

public class CompletedGamePopup : IngamePopup {

    [Required]
    public MoreGamesButton moreGames;

    public static bool PopupExists() {
        return PopupManager.PopupExists(typeof(CompletedGamePopup));
    }

    public static void ShowPopup() {
        if (PopupExists()) {
            var ruby = PrefabLibrary.GetPreloadedPopup(typeof(CompletedGamePopup)) as CompletedGamePopup;
            ruby.StartAnimation();
            if (ruby.moreGames != null) {
                AutoFocusButton.Set(ruby.moreGames.gameObject);
            }
        } else {
            ConfirmPopup.ShowPopup(
                Localization.Get("GameCompletedHeader")+"\n\n"+
                Localization.Get("GameCompletedDescr"));
        }
    }
}
