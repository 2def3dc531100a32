/*
 * Popup that sends to many friends at once. ShowPopup stores the gift type and the callback on the
 * preloaded instance. ManualStart picks the recipients, lists their names and wires the button. A
 * LIFE gift goes through SendGifts; any other type goes through RequestGifts with an empty
 * message, and both pass Close as the completion callback.
 */
using System;
using System.Collections.Generic;

public class SendMassGiftPopup : IngamePopup
{
    public UILabel friendsLabel;
    public UIButton sendButton;
    private GiftType giftType;

    public static void ShowPopup(GiftType giftType, Action onClose = null)
    {
        SendMassGiftPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SendMassGiftPopup)) as SendMassGiftPopup;
        popup.onClose = onClose;
        popup.giftType = giftType;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        // Recipients are friends whose CanInvite is false and for whom CanRequest(giftType) holds.
        // The list is built once here and captured by the click handler, so it is not rebuilt on
        // click.
        List<FriendInfo> to = Friends.GetFriends().FindAll(f => !f.CanInvite && f.CanRequest(giftType));
        friendsLabel.text = string.Join(", ", to.ConvertAll(f => f.GetFullName()).ToArray());
        // With no recipients the label is empty and the button is disabled.
        UIUtils.SetEnabled(sendButton, to.Count > 0);
        EventDelegate.Set(sendButton.onClick, () =>
        {
            if (giftType == GiftType.LIFE)
            {
                Friends.SendGifts(to, null, Close);
            }
            else
            {
                Friends.RequestGifts(to, giftType, Close, string.Empty);
            }
        });
    }
}
