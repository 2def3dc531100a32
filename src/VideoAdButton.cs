/*
 * Shows a video-ad button only while an ad is ready for its place, rechecking on the shared
 * onChangeVideoButtonState event and on a timer while that place's config is active. A click plays
 * the ad and shows the reward popup on success.
 */
using System;
using UnityEngine;

public class VideoAdButton : MonoBehaviour
{
    public static Action onChangeVideoButtonState;

    public VideoAdsPlace place = VideoAdsPlace.WorldMapAndShop;
    public UIButton button;

    void Awake()
    {
        // Removed again in OnDestroy, so the static event never calls a destroyed button.
        onChangeVideoButtonState += UpdateState;
        EventDelegate.Set(button.onClick, ShowAd);
    }

    void Start()
    {
        UpdateState();
    }

    void OnDestroy()
    {
        onChangeVideoButtonState -= UpdateState;
    }

    void UpdateState()
    {
        // Drops a pending recheck so repeated calls leave at most one scheduled.
        CancelInvoke("UpdateState");
        bool ready = UnityAdManager.IsReady(place);
        NGUITools.SetActive(button.gameObject, ready);
        VideoAdEvent config = UnityAdManager.GetConfig(place);
        if (!ready && config != null && config.Active())
        {
            // Waits at least one second, so a TimeLeft of 0 rechecks every second.
            Invoke("UpdateState", Mathf.Max(1, UnityAdManager.TimeLeft(place)));
        }
    }

    public void ShowAd()
    {
        UnityAdManager.ShowAd(place, success =>
        {
            if (success)
            {
                SmallItemPopup.ShowPopup(string.Empty, Localization.Get("VideoWatched"), UnityAdManager.Reward(place), null, null, null, null);
            }
        });
        // Runs right after starting the ad, so the button hides until the next ad is ready.
        UpdateState();
    }
}
