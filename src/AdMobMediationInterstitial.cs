/*
 * Shows an AdMob interstitial through mediation. InitInternal starts the partner SDKs that are
 * switched on, then creates one InterstitialAd from The.config.adUnitId and loads it. TryPreloadAd
 * reloads it when the place's timers allow, and Show displays it. IsReady reports whether the ad
 * is loaded, but returns false for premium accounts. The finish callback is driven by a fixed
 * timer, not by the ad's own events.
 */
using System;
using System.Linq;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;

internal class AdMobMediationInterstitial : AbstractAdsProvider
{
    private InterstitialAd ad;

    public AdMobMediationInterstitial() { }

    public override void InitInternal(VideoAdEvent anEventConfig, string place)
    {
        base.InitInternal(anEventConfig, place);
        // Each partner SDK starts only when its feature flag is on. A missing ID only logs a
        // warning, and the interstitial is still created.
        if (The.config.featureList.Contains(Features.Android.Vungle))
        {
            if (!string.IsNullOrEmpty( The.config.admobMediation.VungleAppId))
                Vungle.init( The.config.admobMediation.VungleAppId, The.config.admobMediation.VungleAppId, The.config.admobMediation.VungleAppId);
            else
                Debug.LogWarning("Mediation: VungleAppId is not set up correctly");
        }

        if (The.config.featureList.Contains(Features.Android.AdMobAdapters))
        {
            if (!string.IsNullOrEmpty( The.config.admobMediation.AdColonyAppId)
                && !string.IsNullOrEmpty( The.config.admobMediation.AdColonyZoneId))
            {
            }
            else
                Debug.LogWarning("Mediation: AdColony IDs are not set up correctly");

            if (!string.IsNullOrEmpty( The.config.admobMediation.ChartboostAppId)
                && !string.IsNullOrEmpty( The.config.admobMediation.ChartboostSecret))
                Chartboost.CreateWithAppId(The.config.admobMediation.ChartboostAppId,
                    The.config.admobMediation.ChartboostSecret);
            else
                Debug.LogWarning("Mediation: Chartboost IDs are not set up correctly");
        }

        // InterstitialAdmob.InitInternal writes The.config.adUnitId from its event data when that
        // data is not empty, so the unit created here is whatever the config holds at this call.
        ad = new InterstitialAd( The.config.adUnitId);

        var request = new AdRequest.Builder();
        request.AddKeyword("game");
        ad.LoadAd(request.Build());

        ad.OnAdLoaded += (sender, args) => { Debug.Log("Ad loaded:"+args+" sender:"+sender); };
    }

    public override void TryPreloadAd(VideoAdsPlace place)
    {
        // modify is false, so this check never bumps timesShown. An ad that is already loaded is
        // not requested again.
        if (UnityAdManager.IsTimerReady(place, false))
        {
            Debug.Log("TryPreloadAd is loaded:" + ad.IsLoaded());
            if (!ad.IsLoaded())
            {
                var request = new AdRequest.Builder();
                request.AddKeyword("game");
                ad.LoadAd(request.Build());
            }
        }

    }

    public override bool IsReady(VideoAdsPlace place)
    {
        if (Wealth.IsPremiumAccount())
        {

            Debug.Log("AdMobMediationInterstitial not ready because of premium");
            return false;
        }

        return ad.IsLoaded();
    }

    public override bool IsShowing()
    {
        return false;
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        // AdsTimeout reports success to onFinished once its RealTimer ends, whether or not the
        // player has closed the ad.
        UnityAdManager.Instance.StartCoroutine(UnityAdManager.AdsTimeout(onFinished));
        ad.Show();
    }
}
