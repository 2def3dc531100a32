/*
 * Popup for the premium account. ShowPopup animates the preloaded instance with an optional close
 * action, and on start its button is bound to that purchase.
 */
using System;

public class VipPopup : IngamePopup
{
    public PriceButton buyButton;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(VipPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        VipPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(VipPopup)) as VipPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        buyButton.SetPurchase(PurchaseKind.PremiumAccount, this);
    }
}
