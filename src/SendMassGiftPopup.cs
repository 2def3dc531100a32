using System;

public class SendMassGiftPopup : IngamePopup
{
    private GiftType giftType;

    public static void ShowPopup(GiftType giftType, Action onClose = null)
    {
        SendMassGiftPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SendMassGiftPopup)) as SendMassGiftPopup;
        popup.onClose = onClose;
        popup.giftType = giftType;
        popup.StartAnimation();
    }
}
