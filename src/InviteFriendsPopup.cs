/*
 * A popup that lists friends who are invitable and also allowed by progress. On confirm, it
 * records each of them as invited with the current time in ticks, saves to the server, refreshes
 * the invite buttons and closes.
 */
using System;
using System.Collections.Generic;
using Core;

public class InviteFriendsPopup : IngamePopup
{
    public UILabel friendsLabel;
    public UIButton inviteButton;

    public static void ShowPopup(Action onClose = null)
    {
        InviteFriendsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(InviteFriendsPopup)) as InviteFriendsPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        // The list is built once, at first start, and the button handler invites that same
        // snapshot.
        List<FriendInfo> invitable = Friends.GetFriends().FindAll(f => f.CanInvite && Friends.CanInvite(f.uid));
        friendsLabel.text = string.Join(", ", invitable.ConvertAll(f => f.GetFullName()).ToArray());
        UIUtils.SetEnabled(inviteButton, invitable.Count > 0);
        EventDelegate.Set(inviteButton.onClick, () =>
        {
            foreach (FriendInfo friend in invitable)
            {
                The.progress.InvitedFriends[friend.uid] = new FriendInvitation { invitedOn = DateTime.Now.Ticks };
            }
            Saves.SaveProgressToServer();
            InviteEventButton.SyncAll();
            Close();
        });
    }
}
