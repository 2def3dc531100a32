/*
 * Gives static access to shared GUI parts of the scene. The last GuiBase to wake becomes the
 * instance; it wakes the popup and music managers by hand and hides their popups. Static helpers
 * show or hide the progress panel and the blocked screen, spawn short-lived text labels, pass
 * resource changes to listeners and show gift popups. The panel helpers do nothing when there is
 * no instance or the target object is unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiBase : MonoBehaviour
{
    static GuiBase instance;
    static ScreenSizeListener _screenManager;

    public static List<GiftResponse> shownGiftPopupsList = new List<GiftResponse>();
    internal static event Action<ResourceType> resourceChanged;

    public PopupManager popupManager;
    public MusicManager musicManager;
    public GameObject progressPanel;
    public UIProgressBar progressBar;
    public GameObject blockedScreen;

    /// <summary>
    /// Created on first access and kept across scene loads, so there is at most one listener per
    /// session.
    /// </summary>
    public static ScreenSizeListener screenManager
    {
        get
        {
            if (_screenManager == null)
            {
                GameObject go = new GameObject("ScreenSizeListener");
                DontDestroyOnLoad(go);
                _screenManager = go.AddComponent<ScreenSizeListener>();
            }
            return _screenManager;
        }
    }

    void Awake()
    {
        instance = this;
        if (popupManager != null)
        {
            popupManager.ManualAwake();
            // Popups start hidden and appear later through StartAnimation.
            foreach (IngamePopupGeneral popup in popupManager.Popups)
            {
                if (popup != null)
                {
                    popup.gameObject.SetActive(false);
                }
            }
        }
        if (musicManager != null)
        {
            musicManager.ManualAwake();
        }
    }

    public static void UpdateResourceListeners(ResourceType resourceType, string reason)
    {
        if (resourceChanged != null)
        {
            // Listeners receive only the resource type, not the reason.
            resourceChanged(resourceType);
        }
    }

    public static void UpdateResizeKoef()
    {
        screenManager.CheckScreenSize();
    }

    /// <summary>
    /// The selector picks a field of the current instance, so one helper serves both the progress
    /// panel and the blocked screen.
    /// </summary>
    static void SetActive(Func<GuiBase, GameObject> get, bool active)
    {
        if (instance != null && get(instance) != null)
        {
            NGUITools.SetActiveSelf(get(instance), active);
        }
    }

    public static void ShowProgress()
    {
        // Resets the bar to 0 before showing it, so no earlier value flashes.
        SetProgress(0f);
        SetActive(g => g.progressPanel, true);
    }

    public static void SetProgress(float value)
    {
        if (instance != null && instance.progressBar != null)
        {
            instance.progressBar.value = value;
        }
    }

    public static void HideProgress()
    {
        SetActive(g => g.progressPanel, false);
    }

    public static void SetBlockedScreen()
    {
        SetActive(g => g.blockedScreen, true);
    }

    public static void SetUnBlockedScreen()
    {
        SetActive(g => g.blockedScreen, false);
    }

    public static bool IsOnGuiElement(Vector3 mousePosition)
    {
        // Answers from popup state alone: any open popup counts as covering the pointer.
        return IngamePopupGeneral.PopupsShown();
    }

    static UILabel SpawnText(string name, string text, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // Without an instance, the label stays at the scene root.
        if (instance != null)
        {
            go.transform.parent = instance.transform;
        }
        go.transform.position = position;
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static void SpawnBigText(string text, Action onFinished, int kind)
    {
        GameObject go = SpawnText("BigText" + kind, text, Vector3.zero).gameObject;
        // Destroys the label after the 1000 timeout given to UIUtils.SetTimeout, and only then
        // calls onFinished.
        UIUtils.SetTimeout(() =>
        {
            Destroy(go);
            if (onFinished != null)
            {
                onFinished();
            }
        }, 1000, "BigText", false);
    }

    public static void SpawnColoredText(Vector3 position, int scores, int color)
    {
        // Unity's delayed Destroy removes the label half a second later.
        Destroy(SpawnText("ColoredText" + color, scores.ToString(), position).gameObject, .5f);
    }

    public static void MessagePopup(FriendInfo friendInfo)
    {
        SendGiftPopup.ShowPopup(friendInfo);
    }

    public static void GiftResponsePopups(GiftResponse gift, List<GiftResponse> gifts, Action onClose)
    {
        // Marks the gift as shown and its id as received, and saves progress before any popup
        // appears.
        shownGiftPopupsList.Add(gift);
        The.progress.mailbox.receivedGifts.Add(gift.id);
        Saves.SaveProgress();
        // With 3 gifts queued, the MoreGifts text is filled with 2. A single gift adds nothing.
        string more = gifts.Count > 1 ? " " + string.Format(Localization.Get("MoreGifts"), gifts.Count - 1) : string.Empty;
        if (gift.request)
        {
            // Falls back to a bare FriendInfo built from the gift when the sender is not in the
            // friend list, so a life can still be sent back.
            FriendInfo from = Friends.GetFriendInfo(gift.from) ?? new FriendInfo { uid = gift.from, name = gift.fromName };
            SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Life, IconSize.Normal), Localization.Get("GiftRequestTitle"), string.Format(Localization.Get("GiftRequestDescr"), gift.fromName) + more,
                Localization.Get("SendLife"), () => Friends.SendGifts(new List<FriendInfo> { from }, null, null), null, null, onClose);
            return;
        }
        // A received gift grants one life before its popup shows.
        RewardHelper.Process(RewardType.LIFE, 1, SpellKind.None, ArtifactKind.None, 0);
        SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Life, IconSize.Normal), Localization.Get("GiftReceivedTitle"), string.Format(Localization.Get("GiftReceivedDescr"), gift.fromName) + more, null, null, null, null, onClose);
    }

    public static void ShowBigHouseAds(Action onClose = null)
    {
        IngamePopupGeneral ad = ZenmerexHelper.TakeFullScreenAd();
        if (ad != null)
        {
            ad.onClose = onClose;
            ad.StartAnimation();
        }
        else if (onClose != null)
        {
            onClose();
        }
    }
}
