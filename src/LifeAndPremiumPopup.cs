using System;

public class LifeAndPremiumPopup : IngamePopup
{
    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(LifeAndPremiumPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        LifeAndPremiumPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LifeAndPremiumPopup)) as LifeAndPremiumPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
