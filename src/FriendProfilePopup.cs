/*
 * Shows a friend's profile in a popup. ShowPopup puts the friend and the close action on the
 * preloaded popup and starts its animation. ManualStart writes the name and star count, and
 * enables sending and requesting gifts only for someone other than the player. It fills in the
 * highest completed level later, when the friend's extra data arrives.
 */
using System;
using System.Collections.Generic;

public class FriendProfilePopup : IngamePopup
{
    public UILabel nameLabel;
    public UILabel starsLabel;
    public UILabel levelLabel;
    public UIButton sendButton;
    public UIButton requestButton;
    private FriendInfo friendInfo;

    public static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
    {
        FriendProfilePopup popup = PrefabLibrary.GetPreloadedPopup(typeof(FriendProfilePopup)) as FriendProfilePopup;
        popup.onClose = onClose;
        popup.friendInfo = friendInfo;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        nameLabel.text = friendInfo.GetFullName();
        starsLabel.text = string.Format(Localization.Get("CollectedStars"), friendInfo.GetTotalStars());
        // The level line stays empty until the asynchronous reply fills it, and it stays empty if
        // the reply or its campaigns is null.
        levelLabel.text = string.Empty;
        // A one-element list, because the send and request calls take a list of recipients.
        List<FriendInfo> to = new List<FriendInfo> { friendInfo };
        // False when the popup shows the player's own info, which disables both buttons.
        bool other = Friends.GetMyInfo() != friendInfo;
        UIUtils.SetEnabled(sendButton, other && friendInfo.CanGiftBeReceived());
        UIUtils.SetEnabled(requestButton, other && friendInfo.CanRequest(GiftType.GIFT));
        EventDelegate.Set(sendButton.onClick, () => Friends.SendGifts(to, null, Close));
        EventDelegate.Set(requestButton.onClick, () => Friends.RequestGifts(to, GiftType.GIFT, Close, string.Empty));
        friendInfo.GetAdditionalData((response, info) =>
        {
            if (response != null && response.campaigns != null)
            {
                levelLabel.text = string.Format(Localization.Get("MaxCompletedLevel"), The.campaigns.GetMaxTotalIndexFromListWithLevels(response.campaigns.levels));
            }
        });
    }
}
