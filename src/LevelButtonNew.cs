/*
 * Base for level buttons on a map, each identified by campaign, level and sub-level. Friend
 * markers are shared by all buttons in one static list. AddFriend reuses a friend's existing
 * marker or creates one, moves it under this button and places it in a slot. ClearFriendsOnMap
 * destroys them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelButtonNew : MonoBehaviour
{
    static readonly List<FriendButtonUnity> friendsOnMap = new List<FriendButtonUnity>();

    public Campaign campaign;
    public int levelIndex;
    public int subLevelIndex;
    public GameObject textureOnCompleted;
    public GameObject textureOnActive;

    public static void ClearFriendsOnMap()
    {
        foreach (FriendButtonUnity friend in friendsOnMap)
        {
            if (friend != null)
            {
                Destroy(friend.gameObject);
            }
        }
        friendsOnMap.Clear();
    }

    public static LevelButtonNew FindButtonByClosestIndex(CampaignLevelIndex index, int subIndex, List<LevelButtonNew> buttons)
    {
        LevelButtonNew best = null;
        // Stays null if no button belongs to the requested campaign.
        int bestDistance = int.MaxValue;
        foreach (LevelButtonNew button in buttons)
        {
            if (button == null || button.campaign != index.campaign)
            {
                continue;
            }
            // A level difference counts 100 times a sub-level difference. For example, levels 5 vs
            // 3 and sub-levels 1 vs 4 give 2*100+3 = 203. On a tie, the earlier button is kept.
            int distance = Math.Abs(button.levelIndex - index.levelIndex) * 100 + Math.Abs(button.subLevelIndex - subIndex);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = button;
            }
        }
        return best;
    }

    public void AddFriend(FriendButtonUnity prefab, FriendInfo friendInfo, bool add, bool me)
    {
        // Drops markers that were destroyed elsewhere before searching by uid.
        friendsOnMap.RemoveAll(f => f == null);
        FriendButtonUnity friend = friendsOnMap.Find(f => f.friendInfo != null && f.friendInfo.uid == friendInfo.uid);
        if (friend == null)
        {
            // A friend without a marker gets one only when add is set and a prefab is given.
            if (!add || prefab == null)
            {
                return;
            }
            friend = Instantiate(prefab);
            friendsOnMap.Add(friend);
        }
        friend.transform.SetParent(transform, false);
        // The player takes slot 0. Others take one more than the number of other markers already
        // under this button, so with two present the new one gets slot 3.
        friend.slotNumber = me ? 0 : friendsOnMap.FindAll(f => f != friend && f.transform.parent == transform).Count + 1;
        // Slots sit 0.4 units apart in local x, above the button and nearer the camera on z.
        friend.transform.localPosition = new Vector3(0.4f * friend.slotNumber, 0.6f, -1f);
        friend.Sync(friendInfo);
    }
}
