using System;

public class FriendProfilePopup : IngamePopup
{
    private FriendInfo friendInfo;

    public static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
    {
        FriendProfilePopup popup = PrefabLibrary.GetPreloadedPopup(typeof(FriendProfilePopup)) as FriendProfilePopup;
        popup.onClose = onClose;
        popup.friendInfo = friendInfo;
        popup.StartAnimation();
    }
}
