/*
 * Static store of the player's friends and pending gifts. StartFriendsRequest needs authorization;
 * it builds the player's own entry from the auth data and asks the server for friends. A decoded
 * list replaces the current one and raises the friends-received callback. Gifts queue in arrival
 * order and are consumed from the front. Send posts a gift or a request. Only when the server
 * answers with text does it stamp each recipient's send time, sync the invite buttons and call
 * onSent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Friends
{
    public static List<GiftResponse> currentGifts = new List<GiftResponse>();
    private static List<FriendInfo> friends = new List<FriendInfo>();
    private static FriendInfo myInfo;

    public static List<FriendInfo> GetFriends()
    {
        return friends;
    }

    public static FriendInfo GetMyInfo()
    {
        return myInfo;
    }

    public static FriendInfo GetFriendInfo(string uid)
    {
        // Returns null when no friend has that uid. With duplicate uids the first match wins.
        return friends.Find(f => f.uid == uid);
    }

    public static void UpdateFriends(List<FriendInfo> newFriends)
    {
        // A null list, such as after a failed decode, keeps the previous friends and raises no
        // callback.
        if (newFriends == null)
        {
            return;
        }
        friends = newFriends;
        Debug.Log("Friends: " + friends.Count);
        IntegrationCallbacks.OnFriendsReceived();
    }

    public static bool IsFriendsSupported()
    {
        return Auth.IsAuthorized();
    }

    public static void StartFriendsRequest()
    {
        if (!Auth.IsAuthorized())
        {
            return;
        }
        myInfo = new FriendInfo { uid = Auth.currentAuth.uid, name = Auth.currentAuth.name, online = true };
        Server.SendPostRequest(new GetFriendsRequest(), request =>
        {
            GetFriendsResponse response = WWWRequestEncoder.DecodeResponse(request, GetFriendsResponse.Deserialize);
            UpdateFriends(response != null ? response.friends : null);
        });
    }

    public static bool CanInvite(string uid)
    {
        return The.progress != null && The.progress.CanInvite(uid);
    }

    public static void AddGifts(List<GiftResponse> gifts)
    {
        // Appends without checking for gifts already queued.
        currentGifts.AddRange(gifts);
    }

    public static int GiftCount()
    {
        return currentGifts.Count;
    }

    public static GiftResponse GetFirstGift()
    {
        return currentGifts.Count > 0 ? currentGifts[0] : null;
    }

    public static void RemoveFirstGift()
    {
        if (currentGifts.Count > 0)
        {
            currentGifts.RemoveAt(0);
        }
    }

    public static void RequestGifts(List<FriendInfo> to, GiftType giftType, Action onSent, string message)
    {
        Send(to, giftType, true, message, onSent);
    }

    /// <summary>
    /// Sent gifts are lives, never requests.
    /// </summary>
    public static void SendGifts(List<FriendInfo> to, string message, Action onSent)
    {
        Send(to, GiftType.LIFE, false, message, onSent);
    }

    static void Send(List<FriendInfo> to, GiftType giftType, bool request, string message, Action onSent)
    {
        Server.SendPostRequest(new SendGiftRequest { to = to.ConvertAll(f => f.uid), giftType = giftType, request = request, message = message }, response =>
        {
            // An empty reply counts as failure: no cooldown starts and onSent is not called.
            if (string.IsNullOrEmpty(response.ResponseText()))
            {
                return;
            }
            foreach (FriendInfo friend in to)
            {
                friend.sent[giftType] = Utils.UnixTimeMillis();
            }
            Debug.Log((request ? "Requested " : "Sent ") + giftType + " to " + string.Join(", ", to.ConvertAll(f => f.GetFullName()).ToArray()));
            InviteEventButton.SyncAll();
            if (onSent != null)
            {
                onSent();
            }
        });
    }
}
