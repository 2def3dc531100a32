/*
 * Popup for sending a gift to one friend. ShowPopup reuses the preloaded instance, stores the
 * friend and the close callback, and starts the animation. ManualStart reads friendInfo to fill in
 * the name and wire the send button. The button is enabled only when the friend can receive a
 * gift, and Close is passed as the completion callback.
 */
using System;
using System.Collections.Generic;

public class SendGiftPopup : IngamePopup
{
    public UILabel nameLabel;
    public UIButton sendButton;
    private FriendInfo friendInfo;

    public static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
    {
        SendGiftPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SendGiftPopup)) as SendGiftPopup;
        popup.onClose = onClose;
        popup.friendInfo = friendInfo;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        nameLabel.text = friendInfo.GetFullName();
        UIUtils.SetEnabled(sendButton, friendInfo.CanGiftBeReceived());
        EventDelegate.Set(sendButton.onClick, () => Friends.SendGifts(new List<FriendInfo> { friendInfo }, null, Close));
    }
}
