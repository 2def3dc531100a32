/*
 * Popup selling the no-ads purchase: ShowPopup opens the preloaded instance with an optional close
 * callback, and ManualStart binds its price button to PurchaseKind.NoAds.
 */
using System;

public class NoAdsPopup : IngamePopup
{
    public PriceButton buyButton;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(NoAdsPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        NoAdsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(NoAdsPopup)) as NoAdsPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        buyButton.SetPurchase(PurchaseKind.NoAds, this);
    }
}
