/*
 * Shows interstitials through ZenmerexHelper, which this class only calls. InitInternal copies the
 * event's data into The.config.adUnitId when that data is not empty.
 */
using UnityEngine;

class InterstitialAdmob : AbstractAdsProvider
{
    public InterstitialAdmob()
    {

    }

    public override void InitInternal(VideoAdEvent eventConfig, string place)
    {
        base.InitInternal(eventConfig, place);

        if (!string.IsNullOrEmpty(eventConfig.data))
        {
            The.config.adUnitId = eventConfig.data;
        }
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        // Premium accounts skip only the automatic win and lose places.
        if (place == VideoAdsPlace.WinLevelAuto || place == VideoAdsPlace.LoseLevelAuto)
            if (Wealth.IsPremiumAccount())
                return false;

        return true;
    }

    public override bool IsShowing()
    {
        return false;
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        // Reports true once the helper runs its completion callback; it never reports false.
        ZenmerexHelper.ShowFullscreenAd(1f, () =>
        {
            onFinished(true);
        });
    }

    public override void TryPreloadAd(VideoAdsPlace place)
    {
        if (UnityAdManager.IsTimerReady(place, false))
        {
            ZenmerexHelper.PreloadFullScreenAd();
        }
    }
}
