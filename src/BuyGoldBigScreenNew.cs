/*
 * Popup that sells gold for rubies. ShowPopup takes the preloaded instance, sets its close
 * callback, fills its item list so that a purchase closes the popup, and then starts the opening
 * animation.
 */
using System;

public class BuyGoldBigScreenNew : IngamePopup
{
    public BuyItemList buyItemList;

    public static void ShowPopup(Action onClose = null)
    {
        BuyGoldBigScreenNew popup = PrefabLibrary.GetPreloadedPopup(typeof(BuyGoldBigScreenNew)) as BuyGoldBigScreenNew;
        popup.onClose = onClose;
        popup.buyItemList.Init(popup.Close);
        popup.StartAnimation();
    }
}
