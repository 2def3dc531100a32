/*
 * Serves AdMob rewarded video through the shared RewardBasedVideoAd instance, after starting Unity
 * Ads and whichever mediation SDKs the feature flags enable. A load is requested at init, on
 * TryPreloadAd when the place's timers allow, and again after every shown ad ends. Show subscribes
 * three event handlers and wraps onFinished. Whichever of reward, load failure or close fires
 * first removes all three and reports the result, so each Show gives one callback. IsReady is only
 * the loaded state of the shared video.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

class AdmobAdsProvider : AbstractAdsProvider
{
    /// <summary>
    /// The RewardBasedVideoAd singleton. Handlers added in Show stay on it until one outcome
    /// removes them.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set on each Show. It adds one to the place's watched count before passing the result on, for
    /// success and failure alike.
    /// </summary>
    private OnAdFinished onFinishedCallback;
    private bool isRewarded;

    public AdmobAdsProvider()
    {
    }

    public override void TryPreloadAd(VideoAdsPlace place)
    {
        if (UnityAdManager.IsTimerReady(place, false))
        {
            LoadAdRequest();
        }
    }


    public override void InitInternal(VideoAdEvent eventConfig,string place)
    {
        base.InitInternal(eventConfig,place);
        Debug.Log("Initializing AdmobAdsProvider");

        rewardBasedVideo = RewardBasedVideoAd.Instance;

        if (The.config.featureList.Contains(Features.Android.Vungle))
        {
            if (!string.IsNullOrEmpty(The.config.admobMediation.VungleAppId))
                Vungle.init(The.config.admobMediation.VungleAppId, The.config.admobMediation.VungleAppId, The.config.admobMediation.VungleAppId);
            else
                Debug.LogWarning("Mediation: VungleAppId is not set up correctly");
        }

        if (The.config.featureList.Contains(Features.Android.ApplovinSdk))
        {
            // The ID is only checked for presence here; InitializeSdk is called without arguments.
            if (!string.IsNullOrEmpty(The.config.admobMediation.applovinId))
                AppLovin.InitializeSdk();
            else
                Debug.LogWarning("Mediation: applovinId is not set up correctly");
        }

        if (The.config.featureList.Contains(Features.Android.AdMobAdapters))
        {
            if (!string.IsNullOrEmpty(The.config.admobMediation.AdColonyAppId)
                && !string.IsNullOrEmpty(The.config.admobMediation.AdColonyZoneId))
            {
            }
            else
                Debug.LogWarning("Mediation: AdColony IDs are not set up correctly");

            if (!string.IsNullOrEmpty(The.config.admobMediation.ChartboostAppId)
                && !string.IsNullOrEmpty(The.config.admobMediation.ChartboostSecret))
                ChartboostSDK.Chartboost.CreateWithAppId(The.config.admobMediation.ChartboostAppId,
                    The.config.admobMediation.ChartboostSecret);
            else
                Debug.LogWarning("Mediation: Chartboost IDs are not set up correctly");
        }

        if (!string.IsNullOrEmpty(The.config.unityVideoAdsGameId)) // je unity id został podany
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Advertisement.Initialize(The.config.unityVideoAdsGameId, false);
            }
            else if (Application.isEditor)
            {
                Advertisement.Initialize(The.config.unityVideoAdsGameId, true);
            }

        LoadAdRequest();
    }


    private void LoadAdRequest()
    {
        AdRequest request = new AdRequest.Builder().Build();
        // Each call requests a fresh load of the rewarded unit named in the mediation config.
        this.rewardBasedVideo.LoadAd(request, The.config.admobMediation.admobRewardedAdsId);
    }

    public override void OnApplicationPause(bool pause)
    {
        // Vungle's pause and resume follow the app's only when its feature flag is on.
        if (The.config.featureList.Contains(Features.Android.Vungle))
        {
            if (pause)
                Vungle.onPause();
            else
                Vungle.onResume();
        }
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        return rewardBasedVideo.IsLoaded();
    }

    public override bool IsShowing()
    {
        return false;
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        onFinishedCallback = delegate(bool success)
        {
            manager.IncWatched(place);
            onFinished(success);
        };
        // Handlers are added on every Show and removed by whichever outcome fires first.
        rewardBasedVideo.OnAdRewarded += OnRewardBasedVideoOnOnAdRewarded;
        this.rewardBasedVideo.OnAdFailedToLoad += OnRewardBasedVideoOnOnAdFailedToLoad;
        rewardBasedVideo.OnAdClosed += OnRewardBasedVideoOnOnAdClosed;
        rewardBasedVideo.Show();
    }

    // Closed before the reward: it ends unrewarded, as a video that failed to load does.
    private void OnRewardBasedVideoOnOnAdClosed(object sender, EventArgs args)
    {
        OnRewardBasedVideoOnOnAdFailedToLoad(sender, null);
    }

    private void OnRewardBasedVideoOnOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        rewardBasedVideo.OnAdRewarded -= OnRewardBasedVideoOnOnAdRewarded;
        rewardBasedVideo.OnAdFailedToLoad -= OnRewardBasedVideoOnOnAdFailedToLoad;
        rewardBasedVideo.OnAdClosed -= OnRewardBasedVideoOnOnAdClosed;

        // The next video is requested before the result is reported, so IsReady can turn true
        // again without a TryPreloadAd call.
        LoadAdRequest();
        if (onFinishedCallback != null)
            onFinishedCallback(false);
    }

    private void OnRewardBasedVideoOnOnAdRewarded(object sender, Reward reward)
    {
        rewardBasedVideo.OnAdRewarded -= OnRewardBasedVideoOnOnAdRewarded;
        rewardBasedVideo.OnAdFailedToLoad -= OnRewardBasedVideoOnOnAdFailedToLoad;
        rewardBasedVideo.OnAdClosed -= OnRewardBasedVideoOnOnAdClosed;
        // Because the handlers are removed first, the close that follows a reward finds no handler
        // and cannot report false after true.
        LoadAdRequest();

        if (onFinishedCallback != null)
            onFinishedCallback(true);
    }
}
