using System;
using UnityEngine;

public class FriendInfo
{
    public string uid;
    public string name;
    public string lastName;
    public bool online;
    public bool CanInvite;
    public FriendInfoResponse friendInfoResponse;

    public string GetName()
    {
        return name;
    }

    public string GetLastName()
    {
        return lastName;
    }

    public string GetFullName()
    {
        return string.IsNullOrEmpty(lastName) ? name : name + " " + lastName;
    }

    public int GetTotalStars()
    {
        throw new NotImplementedException("online");
    }

    public void GetPhoto(GameObject loadingObject, GameObject photoObject, MonsterKind fallbackFace, int width, int height)
    {
        throw new NotImplementedException("online");
    }

    public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> callback, bool forceRefresh = false, bool silent = false)
    {
        throw new NotImplementedException("online");
    }

    public bool CanRequest(GiftType giftType)
    {
        throw new NotImplementedException("online");
    }

    public float GetRequestTypeTimer(GiftType giftType)
    {
        throw new NotImplementedException("online");
    }

    public bool CanGiftBeReceived()
    {
        throw new NotImplementedException("online");
    }

    public override string ToString()
    {
        return "Friend " + uid + " " + GetFullName();
    }
}
