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
            resourceChanged(resourceType);
        }
    }

    public static void UpdateResizeKoef()
    {
        screenManager.CheckScreenSize();
    }

    static void SetActive(Func<GuiBase, GameObject> get, bool active)
    {
        if (instance != null && get(instance) != null)
        {
            NGUITools.SetActiveSelf(get(instance), active);
        }
    }

    public static void ShowProgress()
    {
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
        return IngamePopupGeneral.PopupsShown();
    }

    public static void SpawnBigText(string text, Action onFinished, int kind)
    {
        throw new NotImplementedException("board");
    }

    public static void SpawnColoredText(Vector3 position, int scores, int color)
    {
        throw new NotImplementedException("board");
    }

    public static void MessagePopup(FriendInfo friendInfo)
    {
        throw new NotImplementedException("online");
    }

    public static void GiftResponsePopups(GiftResponse gift, List<GiftResponse> gifts, Action onClose)
    {
        throw new NotImplementedException("online");
    }

    public static void ShowBigHouseAds()
    {
        throw new NotImplementedException("ads");
    }
}
