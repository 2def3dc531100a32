// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): never fills unless a test sets testFill (for the host: rewarded videos fill when ADS_TEST_FILL=1); a shown rewarded video rewards, then closes (closes unrewarded when a test sets testClosedEarly).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public readonly List<string> keywords = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddKeyword(string keyword)
            {
                request.keywords.Add(keyword);
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        public static bool testFill;
        public readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>
        /// This stub raises OnAdLoaded inside this call when testFill is set and raises nothing
        /// otherwise, while the Google Mobile Ads SDK loads asynchronously and reports failures
        /// through OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = testFill;
            if (loaded && OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            loaded = false;
        }
    }

    // The game's handler takes its own global Reward type, so reward handlers are kept as plain delegates.
    public class RewardHandlers
    {
        readonly List<Delegate> list = new List<Delegate>();

        public static RewardHandlers operator +(RewardHandlers h, Delegate d)
        {
            h.list.Add(d);
            return h;
        }

        public static RewardHandlers operator -(RewardHandlers h, Delegate d)
        {
            h.list.Remove(d);
            return h;
        }

        public void Invoke(object sender)
        {
            foreach (Delegate d in list.ToArray())
            {
                // This stub passes null as the reward argument, where the SDK's OnAdRewarded hands
                // its handlers a Reward with a type and an amount.
                d.DynamicInvoke(sender, null);
            }
        }
    }

    public class RewardBasedVideoAd
    {
        public static bool testFill = Environment.GetEnvironmentVariable("ADS_TEST_FILL") == "1";
        public static bool testClosedEarly;
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        public RewardHandlers OnAdRewarded = new RewardHandlers();
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = testFill;
            if (!loaded && OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                if (!testClosedEarly)
                {
                    OnAdRewarded.Invoke(this);
                }
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            }
        }
    }
}
