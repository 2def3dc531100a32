/*
 * Never shows an ad: IsReady returns false on both branches, TryPreloadAd does nothing, and Show
 * logs an error and reports failure.
 */
using UnityEngine;

internal class HeyzapMediationRewardedVideo : AbstractAdsProvider
{
    public HeyzapMediationRewardedVideo()
    {
    }

    public override void InitInternal(VideoAdEvent anEventConfig, string place)
    {
        base.InitInternal(anEventConfig, place);
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        // The premium branch differs from the fallthrough only by its log line. Both return false,
        // so UnityAdManager.IsReady never passes this provider.
        if (Wealth.IsPremiumAccount())
        {

            Debug.Log("HeyzapMediationRewardedVideo not ready because of premium");
            return false;
        }
        return false;
    }

    public override bool IsShowing()
    {
        return false;
    }

    public override void TryPreloadAd(VideoAdsPlace place)
    {
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        Debug.LogError("HeyzapMediationRewardedVideo called without Heyzap Feature!");
        onFinished(false);
    }
}
