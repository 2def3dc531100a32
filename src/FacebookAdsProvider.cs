/*
 * Wraps an Audience Network interstitial whose placement ID comes from the event's data,
 * registered on Integration.instance's GameObject. TryPreloadAd sets the load callbacks and starts
 * a load when the place's timers allow. A failed load applies the two default AdMob interstitial
 * events for the win and lose places. IsReady does not look at load state, and Show reports true
 * when the ad closes or false when it cannot be shown.
 */
using UnityEngine;
using AudienceNetwork;

class FacebookAdsProvider : AbstractAdsProvider
{
    private AudienceNetwork.InterstitialAd interstitialAd;

    public FacebookAdsProvider()
    {
    }

    public override void InitInternal(VideoAdEvent anEventConfig, string place)
    {
        base.InitInternal(anEventConfig, place);

        this.interstitialAd = new InterstitialAd(anEventConfig.data);
        this.interstitialAd.Register(Integration.instance.gameObject);
        Debug.Log("Registered facebook intestitial with id:" + anEventConfig.data);
    }

    public override void TryPreloadAd(VideoAdsPlace place)
    {
        Debug.Log("Loading facebook ads...");

        if (UnityAdManager.IsTimerReady(place, false))
        {
            this.interstitialAd.InterstitialAdDidLoad = delegate
            {
            };
            this.interstitialAd.InterstitialAdDidFailWithError = delegate(string error)
            {
                Debug.Log("Failed to load facebook ads, reverting to admob");
                Integration.instance.ApplySpecialEvent(UnityAdManager.Instance.defaultInterstitialEventLose);
                Integration.instance.ApplySpecialEvent(UnityAdManager.Instance.defaultInterstitialEventWin);
            };
            this.interstitialAd.LoadAd();
            Debug.Log("Done Loading facebook ads.");
        }
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        // Premium accounts are blocked only at the automatic win and lose places; every other
        // place always reports ready.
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

      
        this.interstitialAd.InterstitialAdWillClose = delegate
        {
            onFinished(true);
        };

        // A false from Show reports failure right away.
        if (!this.interstitialAd.Show())
        {
            onFinished(false);
        }
    }
}
