using System;

public class SendGiftPopup : IngamePopup
{
    private FriendInfo friendInfo;

    public static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
    {
        SendGiftPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SendGiftPopup)) as SendGiftPopup;
        popup.onClose = onClose;
        popup.friendInfo = friendInfo;
        popup.StartAnimation();
    }
}
