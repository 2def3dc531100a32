/*
 * Fills a provider slot but shows no ad. IsReady is false only for premium accounts, and Show logs
 * an error and reports failure to onFinished at once.
 */
using UnityEngine;

internal class HeyzapMediationInterstitial : AbstractAdsProvider
{
    public HeyzapMediationInterstitial()
    {
    }

    public override void InitInternal(VideoAdEvent anEventConfig, string place)
    {
        base.InitInternal(anEventConfig, place);
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        // Every other account is reported ready, so ShowAdInternal can reach Show and get the
        // failure.
        if (Wealth.IsPremiumAccount())
        {

            Debug.Log("HeyzapMediationInterstitial not ready because of premium");
            return false;
        }
        return true;
    }

    public override bool IsShowing()
    {
        return false;
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        Debug.LogError("HeyzapMediationInterstitial called without Heyzap Feature!");
        onFinished(false);
    }
}
