using System;

public class BuyGoldBigScreenNew : IngamePopup
{
    public static void ShowPopup(Action onClose = null)
    {
        BuyGoldBigScreenNew popup = PrefabLibrary.GetPreloadedPopup(typeof(BuyGoldBigScreenNew)) as BuyGoldBigScreenNew;
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
