/*
 * Central ad manager: a single hidden MonoBehaviour that survives scene loads holds one
 * VideoAdEvent config and one provider per place, both keyed by the VideoAdsPlace string.
 * SetConfig stores a config and builds its provider from adType. ShowAd and ShowAdWhenReady check
 * the provider's readiness and the config's timers before calling the provider's Show. The timers
 * combine a cooldown, a per-level count, a daily count that resets at local midnight, and a show
 * period; the daily data and last show time persist in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UnityAdManager : MonoBehaviour
{
    /// <summary>
    /// Last show time is keyed by place name, but the watched count and midnight are keyed by the
    /// config's id, so two places with the same id share one daily count.
    /// </summary>
    private const string PREFS_LAST_SHOWN = "UnityAdsLastShown_{0}";
    private const string PREFS_WATCHED_TIMES = "UnityAdsWithId{0}WatchedTimes";
    private const string PREFS_MIDNIGHT = "UnityAdsMidnight_{0}";

    private static UnityAdManager instance;
    public Dictionary<string, VideoAdEvent> config = new Dictionary<string, VideoAdEvent>();
    public Dictionary<string, AbstractAdsProvider> adsProviders = new Dictionary<string, AbstractAdsProvider>();

    /// <summary>
    /// Default interstitial configs for the automatic lose and win places. They have no cooldown,
    /// and with showPeriod 2 only every second check passes.
    /// </summary>
    internal VideoAdEvent defaultInterstitialEventLose = new VideoAdEvent
    {
        adType = AdType.AdMobInterstitial,
        cooldownSeconds = 0,
        eventType = SpecialEventType.VIDEO_AD,
        place = VideoAdsPlace.LoseLevelAuto.ToString(),
        rewardType = RewardType.RUBIES,
        showPeriod = 2
    };

    internal VideoAdEvent defaultInterstitialEventWin = new VideoAdEvent
    {
        adType = AdType.AdMobInterstitial,
        cooldownSeconds = 0,
        eventType = SpecialEventType.VIDEO_AD,
        place = VideoAdsPlace.WinLevelAuto.ToString(),
        rewardType = RewardType.RUBIES,
        showPeriod = 2
    };

    public UnityAdManager()
    {
    }

    /// <summary>
    /// Unix time of the next local midnight; any time today gives the start of tomorrow.
    /// </summary>
    static int NextMidnight()
    {
        return Utils.GetUnixTime(DateTime.Today.AddDays(1d));
    }

    /// <summary>
    /// Also rolls the day over. Once the stored midnight has passed, it stores the next one, zeroes
    /// the watched count and returns false. E.g. stored 1000, now 1500: the count resets and the
    /// caller treats it as a new day.
    /// </summary>
    static bool IsSameDay(VideoAdsPlace place)
    {
        if (GetMidnight(place) < Utils.GetUnixTime())
        {
            SetMidnight(place);
            SetWatchedTimesToday(place, 0);
            return false;
        }

        return true;
    }


    static void SetMidnight(VideoAdsPlace place)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg == null)
            return;
        PlayerPrefs.SetInt(string.Format(PREFS_MIDNIGHT, cfg.id), NextMidnight());
    }

    /// <summary>
    /// A missing key is first filled with the next midnight, so a place with no stored midnight
    /// counts as the same day. Without a config it returns the next midnight without storing it.
    /// </summary>
    static int GetMidnight(VideoAdsPlace place)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg == null)
            return NextMidnight();
        string key = string.Format(PREFS_MIDNIGHT, cfg.id);

        if (!PlayerPrefs.HasKey(key))
        {
            SetMidnight(place);
        }

        return PlayerPrefs.GetInt(key);
    }

    static int GetWatchedTimesToday(VideoAdsPlace place)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg == null)
            return 0;
        return PlayerPrefs.GetInt(string.Format(PREFS_WATCHED_TIMES, cfg.id), 0);
    }

    static void SetWatchedTimesToday(VideoAdsPlace place, int times)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg == null)
            return;
        PlayerPrefs.SetInt(
            string.Format(PREFS_WATCHED_TIMES, cfg.id), times);
    }

    /// <summary>
    /// A missing key reads as 0, so a place never shown passes any cooldown.
    /// </summary>
    static int GetLastShownAt(VideoAdsPlace place)
    {
        return PlayerPrefs.GetInt(
            string.Format(PREFS_LAST_SHOWN, place));
    }

    static void SetLastShownAt(VideoAdsPlace place, int timestamp)
    {
        PlayerPrefs.SetInt(
            string.Format(PREFS_LAST_SHOWN, place), timestamp);
    }

    public static void Init(VideoAdEvent config)
    {
        Instance.InitInternal(config);
    }

    /// <summary>
    /// Replaces the place's config and builds a fresh provider for it through Init, then refreshes
    /// the video buttons and starts the timer for the config's startTo.
    /// </summary>
    public static void SetConfig(string place, VideoAdEvent config)
    {
        Instance.config[place] = config;
        Init(config);
        Debug.Log("Set new video ads config for " + place + " type:" + config.adType);

        if (VideoAdButton.onChangeVideoButtonState != null)
            VideoAdButton.onChangeVideoButtonState();
        Instance.StartCoroutine(Instance.AdsDisabledTimer(config));
    }

    System.Collections.IEnumerator AdsDisabledTimer(VideoAdEvent conf)
    {
        // startTo is in milliseconds; 30000 ms ahead gives a 30-second wait. A time that has
        // already passed refreshes the buttons at once.
        long seconds = (conf.startTo - Utils.UnixTimeMillis())/1000;
        if (seconds < 0)
        {
            OnAdsDisabled();
            yield break;
        }
        yield return new WaitForSeconds(seconds);
        OnAdsDisabled();
      
    }

    private void OnAdsDisabled()
    {

        if (VideoAdButton.onChangeVideoButtonState != null)
            VideoAdButton.onChangeVideoButtonState();
    }

    /// <summary>
    /// Chooses the provider by adType and stores it under the event's place, replacing any earlier
    /// one. An unknown type logs an error and leaves the old provider in place.
    /// </summary>
    private void InitInternal(VideoAdEvent eventConfig)
    {
        AbstractAdsProvider adsProvider = null;
        switch (eventConfig.adType)
        {
            case AdType.AdMobAds:
                adsProvider = new AdmobAdsProvider();
                break;
            case AdType.AdMobInterstitial:
                adsProvider = new InterstitialAdmob();
                break;
            case AdType.UnityAds:
                adsProvider = new UnityAdsProvider();
                break;
            case AdType.ZenmerexHouseAds:
                adsProvider = new ZenmerexHouseAdsProvider();
                break;
            case AdType.FacebookInterstitial:
                adsProvider = new FacebookAdsProvider();
                break;
            case AdType.AdMobMediationInterstitial:
                adsProvider = new AdMobMediationInterstitial();
                break;
            default:
                Debug.LogError("Wrong ad type:" + eventConfig.adType);
                return;
        }

        if (adsProvider != null)
        {
            adsProviders[eventConfig.place] = adsProvider;
            adsProvider.InitInternal(eventConfig,eventConfig.place);
        }
        else
            Debug.LogError("No adProvider found for: " + eventConfig.adType);
    }

    internal static UnityAdManager Instance
    {
        // Finds an existing component, or creates one on a hidden GameObject that survives scene
        // loads. The second check uses Unity's object test, so a destroyed instance is replaced as
        // well.
        get
        {
            if (instance == null)
            {
                instance = (UnityAdManager) FindObjectOfType(typeof(UnityAdManager));
            }

            if (!instance)
            {
                GameObject obj = new GameObject {hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector};
                instance = obj.AddComponent<UnityAdManager>();
                obj.name = "UnityAdManager";
                DontDestroyOnLoad(obj);
            }

            return instance;
        }
    }

    public static void TryPreloadAd(List<VideoAdsPlace>  places)
    {
        // Places without a provider are skipped. Each provider decides for itself whether the
        // timers allow preloading.
        foreach (var place in places)
        {
            if (!Instance.adsProviders.ContainsKey(place.ToString()))
                continue;
            Instance.adsProviders[place.ToString()].TryPreloadAd(place);
        }
    }
    
    public static bool ShowAd(VideoAdsPlace place, OnAdFinished onFinished)
    {
        return Instance.ShowAdInternal(place, onFinished);
    }

    public static void ShowAdWhenReady(VideoAdsPlace place, OnAdFinished onFinished)
    {
        Instance.ShowAdWhenReadyInternal(place, onFinished);
    }

    void ShowAdWhenReadyInternal(VideoAdsPlace place, OnAdFinished onFinished)
    {
        StartCoroutine(ShowAdWhenReadyCoroutine(place, onFinished));
    }

    /// <summary>
    /// Applies the configured reward, reports it, and returns a localized message. An unknown place
    /// logs an error and returns an empty string without giving any reward.
    /// </summary>
    public static string Reward(VideoAdsPlace place)
    {
        VideoAdEvent config = GetConfig(place);
        if (config == null)
        {
            Debug.LogError("Could not reward: No config present for " + place);
            return string.Empty;
        }
        SpellKind spellKind = SpellKind.None;
        // For boosters, rewardName must name a SpellKind member; otherwise Enum.Parse throws.
        if (config.rewardType == RewardType.BOOSTER)
            spellKind = (SpellKind)Enum.Parse(typeof(SpellKind), config.rewardName);

        RewardHelper.Process(config.rewardType, config.rewardAmount, spellKind, ArtifactKind.None, 0);
        VideoAdRewardStat.Report(place, config.rewardType, config.rewardAmount, config.rewardName);

        string message;
        // Each known type fills VideoWatchedDescrItem with the amount and an icon. Items use the
        // gift tag, boosters use their name, and any other type gets the plain VideoWatchedDescr
        // text.
        switch (config.rewardType)
        {
            case RewardType.RUBIES:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    RewardHelper.GetFontIcon(config.rewardType));
                break;
            case RewardType.GOLD:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    RewardHelper.GetFontIcon(config.rewardType));
                break;
            case RewardType.ITEM:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    "[gift]");
                break;
            case RewardType.LIFE:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    RewardHelper.GetFontIcon(config.rewardType));
                break;
            case RewardType.STARS:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    RewardHelper.GetFontIcon(config.rewardType));
                break;
            case RewardType.UNLIMITED_LIVES:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    RewardHelper.GetFontIcon(config.rewardType));
                break;
            case RewardType.BOOSTER:
                message = string.Format(
                    Localization.Get("VideoWatchedDescrItem"),
                    config.rewardAmount,
                    config.rewardName);
                break;
            default:
                message = Localization.Get("VideoWatchedDescr");
                break;
        }

        return message;
    }

    System.Collections.IEnumerator ShowAdWhenReadyCoroutine( VideoAdsPlace place, OnAdFinished onFinished)
    {
     

        if (!adsProviders.ContainsKey(place.ToString()))
        {
            onFinished(false);
            yield break;
        }
        AbstractAdsProvider provider = adsProviders[place.ToString()];
        // Polls the provider's readiness each frame until it is ready or the RealTimer ends, then
        // checks once more. The timer checks run later, in ShowAdInternal.
        RealTimer timeout = new RealTimer(5f);
        while (!provider.IsReady(place) && !timeout.IsEnded())
            yield return null;
        if (!provider.IsReady(place))
        {
            onFinished(false);
            yield break;
        }
        ShowAdInternal(place, onFinished);
    }

    /// <summary>
    /// Every refusal calls onFinished(false) and returns false, so a refused caller still hears
    /// back. The checks are: a provider exists for the place, the place is fully ready with modify
    /// true, and no ad is already showing.
    /// </summary>
    bool ShowAdInternal(VideoAdsPlace place, OnAdFinished onFinished)
    {
        Debug.Log("ShowAdInternal");
        if (!adsProviders.ContainsKey(place.ToString()))
        {
            onFinished(false);
            Debug.Log("!adsProviders.ContainsKey(place.ToString()));");
            return false;
        }
        AbstractAdsProvider provider = adsProviders[place.ToString()];
        // With modify true, this check counts the attempt in timesShown once the per-level and
        // daily limits pass, even if the show period then refuses.
        if (provider == null || !IsReady(place, true))
        {
            onFinished(false);
            Debug.LogWarning("Ad not ready");
            return false;
        }

        if (provider.IsShowing())
        {
            onFinished(false);
            Debug.LogWarning("Ad already showing");
            return false;
        }

        provider.Show(this, place, onFinished);

        // The cooldown starts when Show is called, not when the ad ends.
        SetLastShownAt(place, Utils.GetUnixTime());
        return true;
    }

    /// <summary>
    /// Called by AdmobAdsProvider after a rewarded video ends. It raises both the persisted daily
    /// count and the per-level timesShown.
    /// </summary>
    public void IncWatched(VideoAdsPlace place)
    {
        SetWatchedTimesToday(place, GetWatchedTimesToday(place) + 1);
        VideoAdEvent config = GetConfig(place);
        if (config != null)
            config.timesShown++;
    }

    public static void DisableNGUI()
    {
        GuiBase.SetBlockedScreen();
    }

    public static void EnableNGUI()
    {
        GuiBase.SetUnBlockedScreen();
    }

    /// <summary>
    /// Seconds until the place may show again: until the stored midnight when the daily limit is
    /// reached, otherwise until the cooldown ends, never below 0. E.g. last show 1000, cooldown
    /// 300, now 1200 gives 100.
    /// </summary>
    public static int TimeLeft(VideoAdsPlace place)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg == null)
            return 0;

        int timeLeft;

        if (!CheckLimitPerDay(place, cfg))
        {
            timeLeft = GetMidnight(place) - Utils.GetUnixTime();
        }
        else
        {
            timeLeft = GetLastShownAt(place) + cfg.cooldownSeconds - Utils.GetUnixTime();
        }

        Debug.Log("Time left until next Video Ad:" + timeLeft);
        return Mathf.Max(0, timeLeft);
    }

    public static VideoAdEvent GetConfig(VideoAdsPlace place)
    {
        if (Instance == null || Instance.config == null) return null;
        if (!Instance.config.ContainsKey(place.ToString()))
            return null;
        return Instance.config[place.ToString()];
    }

    /// <summary>
    /// The provider's readiness is checked before the timers, so modify counts an attempt only when
    /// the provider could show.
    /// </summary>
    public static bool IsReady(VideoAdsPlace place, bool modify = false)
    {
        if (Instance == null ||Instance.config == null) return false;

        if (!Instance.adsProviders.ContainsKey(place.ToString()))
            return false;
        AbstractAdsProvider adsProvider = Instance.adsProviders[place.ToString()];

        if (!adsProvider.IsReady(place))
            return false;

        if (!IsTimerReady(place, modify))
        {
            Debug.Log("IsTimerReady(place) false");
            return false;
        }

        return true;
    }

    public static bool IsAdvertisementsEnabled(VideoAdsPlace place)
    {
        if (Instance == null)
        {
            return false;
        }
        if (Instance.config == null)
        {
            return false;
        }

        return Instance.config.ContainsKey(place.ToString());
    }

    /// <summary>
    /// Providers call this with modify false when preloading, so it does not change timesShown.
    /// </summary>
    internal static bool IsTimerReady(VideoAdsPlace place, bool modify)
    {
        if (Instance == null)
            return false;
        return Instance.IsReadyInternal(place, modify);
    }

    bool IsReadyInternal(VideoAdsPlace place, bool modify)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg == null)
        {
            Debug.Log("No config for:" + place);
            return false;
        }

        if (!cfg.Active())
        {
            Debug.Log("cfg.Active is false");
            return false;
        }

        // E.g. last show 1000, cooldown 60, now 1030: 1060 is later than now, so the place waits.
        if (GetLastShownAt(place) + cfg.cooldownSeconds > Utils.GetUnixTime())
        {
            Debug.Log("GetLastShownAt(place) + cfg.cooldownSeconds > Utils.GetUnixTime()");
            return false;
        }

        if (!CheckLimit(place, cfg, modify))
        {
            Debug.Log("!CheckLimit(place, cfg)");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only BeforeLose's per-level count is reset at game start.
    /// </summary>
    public static void OnGameStart()
    {
        ResetTimesShown(VideoAdsPlace.BeforeLose);
    }

    public static void ResetTimesShown(VideoAdsPlace place)
    {
        VideoAdEvent cfg = GetConfig(place);
        if (cfg != null)
            cfg.timesShown = 0;
    }

    static bool CheckLimitPerLevel(VideoAdsPlace place, VideoAdEvent cfg)
    {
        // limitAtOnce 0 means no per-level limit; a limit of 3 with timesShown 3 refuses.
        if (cfg.limitAtOnce != 0 && cfg.limitAtOnce <= cfg.timesShown)
        {
            return false;
        }
        return true;
    }

    static bool CheckLimitPerDay(VideoAdsPlace place, VideoAdEvent cfg)
    {
        // limitPerDay 0 skips the check, and IsSameDay, with its rollover, runs only when a limit
        // is set.
        if (cfg.limitPerDay != 0 && IsSameDay(place) && GetWatchedTimesToday(place) >= cfg.limitPerDay)
        {
            return false;
        }
        return true;
    }

    static bool CheckLimitPeriod(VideoAdEvent cfg)
    {
        // Passes when timesShown + 1 is a multiple of showPeriod. With showPeriod 2, timesShown 0
        // refuses and 1 passes; a value of 0 or less turns the check off.
        if (cfg.showPeriod > 0 && (cfg.timesShown + 1) % cfg.showPeriod != 0)
        {
            Debug.Log("if (cfg.timesShown % cfg.showPeriod != 0)");
            return false;
        }
        return true;
    }

    static bool CheckLimit(VideoAdsPlace place, VideoAdEvent cfg, bool modify)
    {
        if (!CheckLimitPerLevel(place, cfg))
        {
            Debug.Log("CheckLimitPerLevel");
            return false;
        }
        if (!CheckLimitPerDay(place, cfg))
        {
            Debug.Log("CheckLimitPerDay");
            return false;
        }
        // The period result is taken before the increment, so with modify the counter moves on
        // even for a refused check. With showPeriod 2 the next check then passes.
        bool showPeriodResult = CheckLimitPeriod(cfg);
        if (modify)
        {
            cfg.timesShown++;
            Debug.Log("CheckLimit for " + place + " timesShown:" + cfg.timesShown);
        }
        return showPeriodResult;
    }

    public void OnApplicationPause(bool pause)
    {
        // Forwards Unity's pause message to every provider.
        foreach (KeyValuePair<string, AbstractAdsProvider> ads in adsProviders)
        {
            ads.Value.OnApplicationPause(pause);
        }
    }

    /// <summary>
    /// Waits for a RealTimer(1f) to end and then reports success, whatever the ad did.
    /// </summary>
    public static System.Collections.IEnumerator AdsTimeout(OnAdFinished onFinished)
    {
        RealTimer timeout = new RealTimer(1f);

        while (!timeout.IsEnded())
        {
            yield return null;
        }
        onFinished(true);
    }
}
