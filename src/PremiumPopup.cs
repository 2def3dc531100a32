/*
 * Popup selling the premium account: ShowPopup opens the preloaded instance with an optional close
 * callback, and ManualStart binds its price button to the premium purchase.
 */
using System;

public class PremiumPopup : IngamePopup
{
    public PriceButton buyButton;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(PremiumPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        PremiumPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(PremiumPopup)) as PremiumPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        buyButton.SetPurchase(PurchaseKind.PremiumAccount, this);
    }
}
