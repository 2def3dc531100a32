using System;

public class InviteFriendsPopup : IngamePopup
{
    public static void ShowPopup(Action onClose = null)
    {
        InviteFriendsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(InviteFriendsPopup)) as InviteFriendsPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
