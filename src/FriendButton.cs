/*
 * Binds one friend's data to an NGUI row and keeps its photo, name, stars, online mark, rating,
 * level and the gift, request, invite and unlock buttons in step with that friend. SetFriendInfo
 * stores the friend, requests the photo and passes UpdateAdditionalData as the callback that
 * redraws labels and button states. The owner must call ManualStart: it drops the buttons that do
 * not fit the chosen GiftType, redraws through UpdateData and wires click handlers once. It also
 * subscribes Sync to the static InviteEventButton.onChangeState, and OnDestroy removes it.
 * Countdown timers call ResyncAction back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendButton : MonoBehaviour
{
    /// <summary>
    /// Set by SetFriendInfo and swapped by UpdateData for the registry's object with the same uid.
    /// </summary>
    internal FriendInfo friendInfo;
    internal int slotNumber;
    public GameObject SendGiftIcon;
    public GameObject onlineObject;
    public bool showStarIcon;
    public UILabel StarsLabel;
    public UILabel MaxLevel;
    public UILabel FriendFullNameLabel;
    public UILabel RatingLabel;
    public GameObject LoadingObject;
    public UITexture PhotoTexture;
    public UIButton SendGiftButton;
    public UIButton InviteButton;
    private Action<FriendInfo, bool> checkboxCallback;
    private Action<FriendInfo> inviteCallback;
    private Action<FriendButton> afterSendAction;
    public GameObject GiftTimerPanel;
    public CountDown GiftTimerCountDown;
    public GameObject RequestTimerPanel;
    public CountDown RequestTimerCountDown;
    public UILabel StatsLabel;
    public UIButton RequestGiftButton;
    public UIButton MessageButton;
    public UIButton UnlockButton;
    public UIButton DuelButton;
    /// <summary>
    /// When true, SendGift sends at once with no popup and then redraws from the cached response.
    /// </summary>
    public bool instantAction;
    GiftType giftType;
    /// <summary>
    /// Set only through the GiftType setter, so ManualStart drops buttons only after a mode was
    /// chosen, never for the enum's default value.
    /// </summary>
    bool giftTypeDefined;
    public GiftType GiftType
    {
        get
        {
            return giftType;
        }
        set
        {
            giftType = value;
            giftTypeDefined = true;
        }
    }
    /// <summary>
    /// Calls UpdateData after the callback so the invite button's enabled state reflects
    /// Friends.CanInvite afterwards.
    /// </summary>
    void Invite()
    {
        if (inviteCallback != null)
        {
            inviteCallback(friendInfo);
        }
        else
        {
            Debug.Log("Cant invite - no callback!");
        }
        UpdateData();
    }
    void OnDestroy()
    {
        // The event is static; without this, it would keep calling Sync on a destroyed row.
        InviteEventButton.onChangeState -= Sync;
    }
    /// <summary>
    /// Guards the wiring in ManualStart so repeated calls do not add Sync to the static event
    /// twice.
    /// </summary>
    bool delegatesSet;
    /// <summary>
    /// Buttons are set to null before UpdateData and the wiring, so dropped buttons get no handler
    /// and later null checks skip them. For example, GiftType.LIFE keeps SendGiftButton but drops
    /// the request, invite and unlock buttons.
    /// </summary>
    public void ManualStart()
    {
        if (Application.isPlaying)
        {
            if (giftTypeDefined)
            {
                switch (giftType)
                {
                    case GiftType.LIFE:
                        RequestGiftButton = null;
                        InviteButton = null;
                        UnlockButton = null;
                        break;
                    case GiftType.GIFT:
                        SendGiftButton = null;
                        InviteButton = null;
                        UnlockButton = null;
                        break;
                    case GiftType.UNLOCK:
                        RequestGiftButton = null;
                        InviteButton = null;
                        SendGiftButton = null;
                        break;
                }
            }
        }
        UpdateData();
        if (Application.isPlaying && !delegatesSet)
        {
            delegatesSet = true;
            InviteEventButton.onChangeState += Sync;
            // Assignment, not +=, so it replaces any hover handler already on these objects.
            UIEventListener.Get(gameObject).onHover = onHover;
            if (SendGiftButton != null)
            {
                UIEventListener.Get(SendGiftButton.gameObject).onHover = onHover;
                // EventDelegate.Set clears the onClick list before adding, so each button ends
                // with only this handler.
                EventDelegate.Set(SendGiftButton.onClick, SendGift);
            }
            if (InviteButton != null)
            {
                EventDelegate.Set(InviteButton.onClick, Invite);
            }
            if (RequestGiftButton != null)
            {
            EventDelegate.Set(RequestGiftButton.onClick, RequestGift);
            }
            if (MessageButton != null)
            {
                EventDelegate.Set(MessageButton.onClick, Message);
            }
            if (DuelButton != null)
            {
                EventDelegate.Set(DuelButton.onClick, Duel);
            }
            if (UnlockButton != null)
            {
                EventDelegate.Set(UnlockButton.onClick, UnlockLevel);
            }

            // With a UIToggle on the row, it acts as a checkbox whose changes reach the owner
            // through OnCheck.
            if (gameObject.GetComponent<UIToggle>() != null)
            {
                EventDelegate.Set(gameObject.GetComponent<UIToggle>().onChange, OnCheck);
            }
        }
    }
    void Sync()
    {
        UpdateData();
    }
    /// <summary>
    /// Hands this row to the owner's callback once a send or request has gone out.
    /// </summary>
    void AfterSendAction()
    {
        Debug.Log("AfterSendAction");
        if (afterSendAction != null)
        {
            afterSendAction(this);
        }
    }
    void RequestGift()
    {
        Debug.Log("Requesting a gift from Friend!");

        // Requests GiftType.GIFT from this friend alone, wrapped in a one-item list.
        Friends.RequestGifts(new List<FriendInfo> { friendInfo }, GiftType.GIFT, AfterSendAction, string.Empty);

    }
    void SendGift()
    {
        if (instantAction)
        {
            // Reset redraws from the cached friendInfoResponse without fetching new data.
            Friends.SendGifts(new List<FriendInfo> { friendInfo }, null,AfterSendAction);
            Reset();
        }
        else
        {
            // The popup's callback refetches with the second argument true, unlike SetFriendInfo's
            // false, and then runs AfterSendAction.
            SendGiftPopup.ShowPopup(friendInfo, () =>
            {
                friendInfo.GetAdditionalData(UpdateAdditionalData, true, false);
                AfterSendAction();
            });
        }
    }
    public void OnCheck()
    {
        // UIToggle.current is NGUI's static sender, set only while a toggle's onChange runs, so
        // this works only as that callback.
        bool isChecked = UIToggle.current.value;
        RunCallback(isChecked);
    }

    void RunCallback(bool Checked)
    {
        if (checkboxCallback != null)
        {
            checkboxCallback(friendInfo, Checked);
        }
        else
        {
            Debug.Log("Callback = null");
        }
    }

    /// <summary>
    /// Shows the full name as a tooltip only for rows without a name label; a hide request or a
    /// missing friend clears the tooltip.
    /// </summary>
    void OnTooltip(bool show)
    {
        if (FriendFullNameLabel == null)
        {
            if (show && friendInfo != null)
            {
                UITooltip.Show(friendInfo.GetFullName());

            }
            else
            {
                UITooltip.Show(null);

            }
        }
    }
    void onHover(GameObject go, bool state)
    {
    }

    /// <summary>
    /// Replacing a friend with a different name logs an error but still replaces it. PhotoTexture
    /// is used without a null check, so it must be assigned. The photo defaults to 100 by 100.
    /// </summary>
    internal void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind fallbackFace = MonsterKind.None, int photoW = 100, int photoH = 100)
    {
        if (friendInfo == null)
        {
            friendInfo = newFriendInfo;
        }
        else
        {
            if (friendInfo.name != newFriendInfo.name)
            {
                Debug.LogError("Replacing friend info " + friendInfo.GetFullName() + "->" + newFriendInfo.GetFullName());
            }
            friendInfo = newFriendInfo;
        }
        friendInfo.GetPhoto(LoadingObject, PhotoTexture.gameObject,fallbackFace,photoW,photoH);
       
        if (onlineObject != null)
        {
            NGUITools.SetActiveSelf(onlineObject, friendInfo.online);
        }
        if (FriendFullNameLabel != null)
        {
            FriendFullNameLabel.text = friendInfo.GetFullName();
        }
        if (SendGiftIcon != null)
        {
            // Hidden here; SetLives shows it again once additional data arrives.
            NGUITools.SetActiveSelf(SendGiftIcon, false);
        }
        if (StarsLabel != null)
        {
            // The localized format receives the friend's total stars as its first argument.
            StarsLabel.text = string.Format(Localization.Get("CollectedStars"), friendInfo.GetTotalStars());
        }

        friendInfo.GetAdditionalData(UpdateAdditionalData, false, false);
      
    }

    /// <summary>
    /// Sets the toggle to whether this friend is in the list, which also reports the state to the
    /// owner's callback.
    /// </summary>
    internal void CheckboxCheck(List<FriendInfo> checkedFriends)
    {
        if (GetComponent<UIToggle>() != null)
        {
            bool IsChecked = checkedFriends.Contains(friendInfo);
            SetCheckboxChecked(IsChecked);
        }
    }

    internal void SetCheckboxChecked(bool isChecked)
    {
        if (GetComponent<UIToggle>() != null)
        {
            GetComponent<UIToggle>().value = isChecked;
            // Reports the new state to the owner directly.
            RunCallback(isChecked);
        }
    }

    /// <summary>
    /// Without a response, only MaxLevel is hidden and the other widgets keep their last state.
    /// With one, the online flag from the response replaces the one set in SetFriendInfo.
    /// </summary>
    void UpdateAdditionalData(FriendInfoResponse friendInfoResponse, FriendInfo thisFriendInfo)
    {
        if (friendInfoResponse != null)
        {
            if (onlineObject != null)
            {
                NGUITools.SetActiveSelf(onlineObject, friendInfoResponse.online);
            }
            SetMaxLevel(friendInfoResponse);
            SetRating(friendInfoResponse);
            SetLives(friendInfoResponse, thisFriendInfo);
            SetStatsText(friendInfoResponse, friendInfo);

        }
        else
        {
            if (MaxLevel != null)
            {
                NGUITools.SetActiveSelf(MaxLevel.gameObject, false);
            }
        }
    }

    void SetStatsText(FriendInfoResponse response, FriendInfo thisFriendInfo)
    {
        if (StatsLabel != null)
        {
            // 256 is only the initial capacity; the label gets the first and last name, each added
            // through Utils.AppendLine.
            System.Text.StringBuilder statsBuilder = new System.Text.StringBuilder(256);
            Utils.AppendLine(statsBuilder, friendInfo.GetName());
            Utils.AppendLine(statsBuilder, friendInfo.GetLastName());
            StatsLabel.text = statsBuilder.ToString();
        }
    }
    /// <summary>
    /// Your own entry is excluded by reference comparison with Friends.GetMyInfo(). The icon checks
    /// thisFriendInfo, while the buttons check the friendInfo field. Sending uses the LIFE cooldown
    /// and requesting uses the GIFT cooldown.
    /// </summary>
    void SetLives(FriendInfoResponse friendInfoResponse, FriendInfo thisFriendInfo)
    {
        if (SendGiftIcon != null)
        {
            if (Friends.GetMyInfo() != friendInfo && thisFriendInfo.CanRequest(GiftType.LIFE))
            {
                NGUITools.SetActiveSelf(SendGiftIcon.gameObject, true);
            }
            else
            {
                NGUITools.SetActiveSelf(SendGiftIcon.gameObject, false);
            }
        }
        if (SendGiftButton != null)
        {
            if (Friends.GetMyInfo() != friendInfo && friendInfo.CanRequest(GiftType.LIFE))
            {
                EnableSendGiftButton();
            }
            else
            {
                DisableSendGiftButton();

            }
        }
        if (RequestGiftButton != null)
        {
            if (Friends.GetMyInfo() != friendInfo && friendInfo.CanRequest(GiftType.GIFT))
            {
                EnableRequestButton();
            }
            else
            {
                DisableRequestButton();

            }
        }

    }

    /// <summary>
    /// With a timer panel, the button is enabled and the timers are resynced. Without one, the
    /// button's object is also activated, unless that object is this row itself.
    /// </summary>
    void EnableSendGiftButton()
    {
        if (GiftTimerPanel != null)
        {
            UIUtils.SetEnabled(SendGiftButton, true);
            SyncGiftAfterTimer();
        }
        else
        {
            if (SendGiftButton.gameObject == gameObject)
            {
                UIUtils.SetEnabled(SendGiftButton, true);
            }
            else
            {
                UIUtils.SetEnabled(SendGiftButton, true);
                NGUITools.SetActiveSelf(SendGiftButton.gameObject, true);
            }
        }
    }
    /// <summary>
    /// Only disables the button; it stays visible in every branch.
    /// </summary>
    void DisableSendGiftButton()
    {
        Debug.Log("DisableSendGiftButton");
        if (GiftTimerPanel != null)
        {
            UIUtils.SetEnabled(SendGiftButton, false);
            SyncGiftAfterTimer();
        }
        else
        {
            if (SendGiftButton.gameObject == gameObject)
            {
                UIUtils.SetEnabled(SendGiftButton, false);
            }
            else
            {
                UIUtils.SetEnabled(SendGiftButton, false);
            }
        }
    }
    /// <summary>
    /// Mirrors EnableSendGiftButton for the request button and RequestTimerPanel.
    /// </summary>
    void EnableRequestButton()
    {
        Debug.Log("EnableRequestButton");
        if (RequestTimerPanel != null)
        {
            UIUtils.SetEnabled(RequestGiftButton, true);
            SyncGiftAfterTimer();
        }
        else
        {
            if (RequestGiftButton.gameObject == gameObject)
            {
                UIUtils.SetEnabled(RequestGiftButton, true);
            }
            else
            {
                UIUtils.SetEnabled(RequestGiftButton, true);
                NGUITools.SetActiveSelf(RequestGiftButton.gameObject, true);
            }
        }
    }
    void DisableRequestButton()
    {
        if (RequestTimerPanel != null)
        {
            UIUtils.SetEnabled(RequestGiftButton, false);
            SyncGiftAfterTimer();
        }
        else
        {
            if (RequestGiftButton.gameObject == gameObject)
            {
                UIUtils.SetEnabled(RequestGiftButton, false);
            }
            else
            {
                UIUtils.SetEnabled(RequestGiftButton, false);
            }
        }
    }
    void SetRating(FriendInfoResponse friendInfoResponse)
    {
        if (RatingLabel != null)
        {
            RatingLabel.text = friendInfoResponse.rating.ToString();
        }
    }

    /// <summary>
    /// Without campaign data the label shows 0; otherwise it shows the highest total level index
    /// computed from the campaign's level list.
    /// </summary>
    void SetMaxLevel(FriendInfoResponse friendInfoResponse)
    {
        if (MaxLevel != null)
        {
            NGUITools.SetActiveSelf(MaxLevel.gameObject, true);
            int maxLevel = 0;
            if (friendInfoResponse != null && friendInfoResponse.campaigns != null)
            {
                maxLevel = The.campaigns.GetMaxTotalIndexFromListWithLevels(friendInfoResponse.campaigns.levels);
            }
            MaxLevel.text = string.Format(Localization.Get("MaxCompletedLevel"), maxLevel);
        }
    }

    /// <summary>
    /// Redraws from the cached response only; nothing is fetched.
    /// </summary>
    internal void Reset()
    {
        UpdateAdditionalData(friendInfo.friendInfoResponse, friendInfo);
    }

    /// <summary>
    /// Swaps in the registry's current object for this uid so all rows share one object, then
    /// redraws and syncs the timers. Invite is enabled only when both the friend's CanInvite flag
    /// and Friends.CanInvite(uid) allow it. With no friend, the timer sync logs an error and hides
    /// both panels.
    /// </summary>
    void UpdateData()
    {
        if (friendInfo != null)
        {
            FriendInfo otherInfo = Friends.GetFriendInfo(friendInfo.uid);
            if (otherInfo != null)
            {
                friendInfo = otherInfo;
            }
            UpdateAdditionalData(friendInfo.friendInfoResponse, friendInfo);

        }
        else
        {
            UpdateAdditionalData(null, null);

        }
        SyncGiftAfterTimer();
        if (InviteButton != null)
        {

            if (friendInfo != null && friendInfo.CanInvite && Friends.CanInvite(friendInfo.uid))
            {
                UIUtils.SetEnabled(InviteButton, true);
            }
            else
            {
                UIUtils.SetEnabled(InviteButton, false);
            }
        }
    }
    /// <summary>
    /// Given to both countdowns: refreshes every invite button and then this row.
    /// </summary>
    void ResyncAction()
    {
        Debug.Log("ResyncAction");
        InviteEventButton.SyncAll();
        UpdateData();
    }


    /// <summary>
    /// Each panel shows only when its remaining time is above zero and the request is still
    /// blocked. For example, a LIFE timer of 30 with CanRequest(LIFE) false shows GiftTimerPanel
    /// and counts down from 30. The same 30 with CanRequest true hides the panel.
    /// </summary>
    void SyncGiftAfterTimer()
    {
        if (friendInfo == null)
        {
            Debug.LogError("Friend info is null!",gameObject);
            NGUITools.SetActive(GiftTimerPanel, false);
            NGUITools.SetActive(RequestTimerPanel, false);
            return;
        }
        if (GiftTimerPanel != null && GiftTimerCountDown != null)
        {
            float timerValue = friendInfo.GetRequestTypeTimer(GiftType.LIFE);
            if (timerValue > 0 && !friendInfo.CanRequest(GiftType.LIFE))
            {
                NGUITools.SetActive(GiftTimerPanel, true);
                GiftTimerCountDown.SetTimer(timerValue,0,false,null);
                GiftTimerCountDown.SetSyncAction(ResyncAction);
            }
            else
            {
                NGUITools.SetActive(GiftTimerPanel, false);
            }
        }
        if (RequestTimerPanel != null && RequestTimerCountDown != null)
        {
            float timerValue = friendInfo.GetRequestTypeTimer(GiftType.GIFT);
            if (timerValue > 0 && !friendInfo.CanRequest(GiftType.GIFT))
            {
                NGUITools.SetActive(RequestTimerPanel, true);
                RequestTimerCountDown.SetTimer(timerValue,0,false,null);
                RequestTimerCountDown.SetSyncAction(ResyncAction);
            }
            else
            {
                NGUITools.SetActive(RequestTimerPanel, false);
            }
        }
    }

    internal void CheckboxCallback(Action<FriendInfo, bool> checkboxCallback)
    {
        this.checkboxCallback = checkboxCallback;
    }
    internal void InviteCallback(Action<FriendInfo> inviteCallback)
    {
        this.inviteCallback = inviteCallback;
    }

    void Message()
    {
        GuiBase.MessagePopup(friendInfo);
    }
    /// <summary>
    /// Only shows a popup saying duels are disabled.
    /// </summary>
    void Duel()
    {
        ConfirmPopup.ShowPopup("Duels disabled", null);
    }

    void UnlockLevel()
    {
        // Asks this friend for an unlock, with AfterSendAction run on completion.
        Friends.RequestGifts(new List<FriendInfo> { friendInfo }, GiftType.UNLOCK, AfterSendAction, string.Empty);
    }

    /// <summary>
    /// The stored callback receives this row after a send, request or unlock.
    /// </summary>
    public void SetAfterSendAction(Action<FriendButton> getOtherFriend)
    {
        this.afterSendAction = getOtherFriend;
    }
}
