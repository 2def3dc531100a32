/*
 * Describes one friend and records when each gift type was last sent to them. Extra details are
 * fetched from the server and cached in friendInfoResponse; each successful fetch also updates
 * online. The send times drive a cooldown for each gift type, so a type can be requested again
 * only after its timer reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendInfo
{
    /// <summary>
    /// The cooldown length in seconds, 86400.
    /// </summary>
    const float RequestPeriod = 24 * 3600f;

    public string uid;
    public string name;
    public string lastName;
    public bool online;
    public bool CanInvite;
    public int stars;
    /// <summary>
    /// The send time for each gift type, in Utils.UnixTimeMillis units. Friends.Send writes it
    /// after the server replies.
    /// </summary>
    public Dictionary<GiftType, long> sent = new Dictionary<GiftType, long>();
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
        return stars;
    }

    public void GetPhoto(GameObject loadingObject, GameObject photoObject, MonsterKind fallbackFace, int width, int height)
    {
        if (loadingObject != null)
        {
            NGUITools.SetActive(loadingObject, false);
        }
        if (photoObject != null)
        {
            NGUITools.SetActive(photoObject, true);
        }
    }

    public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> callback, bool forceRefresh = false, bool silent = false)
    {
        // Answers at once from the cache unless forceRefresh is set.
        if (friendInfoResponse != null && !forceRefresh)
        {
            callback(friendInfoResponse, this);
            return;
        }
        Server.SendPostRequest(new FriendInfoRequest { uid = uid }, request =>
        {
            FriendInfoResponse response = null;
            try
            {
                response = WWWRequestEncoder.DecodeResponse(request, FriendInfoResponse.Deserialize);
            }
            catch (ErrorException e)
            {
                Debug.LogWarning("Friend info of " + this + " refused: " + e.error);
            }
            // On a refused or empty reply, the previous cached value, which may be null, is still
            // passed to the callback.
            if (response != null)
            {
                friendInfoResponse = response;
                online = response.online;
            }
            else if (!silent)
            {
                Debug.LogWarning("No additional data for " + this);
            }
            callback(friendInfoResponse, this);
        });
    }

    public float GetRequestTypeTimer(GiftType giftType)
    {
        long at;
        // Elapsed milliseconds are divided by 1000. A gift sent 3600 seconds ago leaves 86400 -
        // 3600 = 82800. The result is clamped at zero, and a type never sent gives 0.
        return sent.TryGetValue(giftType, out at) ? Mathf.Max(0f, RequestPeriod - (Utils.UnixTimeMillis() - at) / 1000f) : 0f;
    }

    public bool CanRequest(GiftType giftType)
    {
        return GetRequestTypeTimer(giftType) <= 0f;
    }

    public bool CanGiftBeReceived()
    {
        // True only if the friend is not invitable and the LIFE cooldown is over.
        return !CanInvite && CanRequest(GiftType.LIFE);
    }

    public override string ToString()
    {
        return "Friend " + uid + " " + GetFullName();
    }
}
