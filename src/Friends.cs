using System;
using System.Collections.Generic;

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
        return friends.Find(f => f.uid == uid);
    }

    public static void UpdateFriends(List<FriendInfo> newFriends)
    {
        throw new NotImplementedException("online");
    }

    public static bool IsFriendsSupported()
    {
        throw new NotImplementedException("online");
    }

    public static void StartFriendsRequest()
    {
        throw new NotImplementedException("online");
    }

    public static bool CanInvite(string uid)
    {
        throw new NotImplementedException("online");
    }

    public static void AddGifts(List<GiftResponse> gifts)
    {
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
        throw new NotImplementedException("online");
    }

    public static void SendGifts(List<FriendInfo> to, string message, Action onSent)
    {
        throw new NotImplementedException("online");
    }
}
