/*
 * Tests of video ad configuration and display, in two styles. The first three run the whole game
 * through HostRun against the game's server: a setup callback fills server.events, then a
 * semicolon-separated command script plays. Their log is split at "\nscene " into screens, and
 * each screen is checked for strings. The rest call UnityAdManager directly in this process:
 * FreshPlayer points UNITY_PREFS_DIR at a new directory and sets Advertisement.testFill, Restart
 * rebuilds the manager with given configs, and Show checks the finish callback against the return
 * value. Process-wide state (environment variables, static test flags, created objects) is reset
 * in finally blocks or at the end of a test, so later tests start clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GoogleMobileAds.Api;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

public class AdsTests
{
    /// <summary>
    /// A script suffix that clicks PlayButton, waits, then clicks the PlayButton inside
    /// MissionPopup(Clone), so a run ends up inside a level.
    /// </summary>
    const string ToLevel = "click PlayButton;wait 3;click MissionPopup(Clone)/PlayButton;wait 1;";

    // The game's server held by the test on the address the game knows; the host's own then fails to bind.
    static string Play(string commands, string prefs, Action<GameServer.Server> setup)
    {
        // setup runs inside the server scope and before HostRun.Play, so the events it adds are
        // already in place when the game starts.
        return HostRun.WithServer(server =>
        {
            setup(server);
            return HostRun.Play(commands, prefs);
        });
    }

    [Fact]
    public void AFacebookInterstitialThatCannotFillRevertsToTheHouseAdAfterEverySecondFinishedLevelAndNoVideoFillsWithoutAnAd()
    {
        string log = Play("wait 1;click playButton;wait 4;show;" + ToLevel + "key F11 ctrl;wait 3;show;click RetryButton;wait 4;click MissionPopup(Clone)/PlayButton;wait 1;key F11 ctrl;wait 3;show",
            HostRun.CheatsPrefs(), server =>
            {
                foreach (string place in new[] { "WinLevelAuto", "LoseLevelAuto" })
                {
                    // Each event gets its own id: 50 plus the count before adding, so 50 and 51 if
                    // the list starts empty.
                    server.events.Add(new JObject { ["_t"] = "VideoAdEvent", ["id"] = 50 + server.events.Count, ["eventType"] = "VIDEO_AD", ["startTo"] = 4102444800000, ["place"] = place, ["adType"] = "FacebookInterstitial" });
                }
            });
        // screens[0] is the log before the first "\nscene " marker, and screens[i] is the text
        // after the i-th one. The indices below need at least three markers, or the test fails
        // with an index error.
        string[] screens = log.Split("\nscene ");
        // Every VideoAdsPlace value must have its config logged before the first scene.
        foreach (VideoAdsPlace place in Enum.GetValues(typeof(VideoAdsPlace)))
        {
            Assert.Contains("Set new video ads config for " + place, screens[0]);
        }
        Assert.StartsWith("3", screens[1]);
        Assert.DoesNotContain("button VideoAdButton", screens[1]);
        // This one is checked against the whole log, since the message is not tied to one screen.
        Assert.Contains("Failed to load facebook ads, reverting to admob", log);
        Assert.Contains("popup LiveLostPopup", screens[2]);
        Assert.DoesNotContain("popup PremiumPopup", screens[2]);
        // PremiumPopup appears only in the screen after the second finished level and not after
        // the first, matching "every second" in the test name.
        Assert.Contains("popup LiveLostPopup", screens[3]);
        Assert.Contains("popup PremiumPopup", screens[3]);
    }

    [Fact]
    public void WithTheServersEventsTheTestFillShowsTheMapAndBeforeLoseVideosAndGivesTheirRewards()
    {
        // Environment variables are process-wide, so this one is cleared in finally, even when an
        // assertion fails.
        Environment.SetEnvironmentVariable("ADS_TEST_FILL", "1");
        try
        {
            // The empty setup adds no events of the test's own.
            string log = Play("wait 1;click playButton;wait 4;click VideoAdButton/button;wait 1;show;key F11;wait 2;click LevelFirstCampaign4;wait 3;click MissionPopup(Clone)/PlayButton;wait 1;key F11 alt;wait 3;show;click videoAdButton;wait 2;show",
                HostRun.CheatsPrefs(), server => { });
            string[] screens = log.Split("\nscene ");
            Assert.Contains("Wealth BonusIncome RUBIES 5", screens[0]);
            Assert.Contains("You got 5 [ruby]", screens[1]);
            Assert.Contains("BuySpellPopup(Clone)/videoAdButton", screens[2]);
            Assert.Contains("Giving: AddTime 1", screens[2]);
            Assert.Contains("label GameGui/timeLabel: 27", screens[3]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("ADS_TEST_FILL", null);
        }
    }

    [Fact]
    public void AWatchedVideoGivesItsRewardAndItsCooldownAndDailyLimitHoldAfterARestart()
    {
        // Each of the three runs below uses the same prefs directory, so what the first run stores
        // about the watched ad is still there in the next two, as after a restart.
        string prefs = HostRun.NewPrefsDir(), map = "wait 1;click playButton;wait 4;show";
        JObject ad = new JObject
        {
            ["_t"] = "VideoAdEvent", ["id"] = 77, ["eventType"] = "VIDEO_AD", ["startFrom"] = 0, ["startTo"] = 4000000000000, ["place"] = "WorldMapAndShop",
            ["adType"] = "AdMobAds", ["rewardType"] = "RUBIES", ["rewardAmount"] = 5, ["cooldownSeconds"] = 600, ["limitPerDay"] = 0
        };
        Environment.SetEnvironmentVariable("ADS_TEST_FILL", "1");
        try
        {
            // watched[1] is the map screen with the ad button offered, and watched[2] is the
            // screen after clicking it.
            string[] watched = Play(map + ";click VideoAdButton/button;wait 1;show", prefs, server => server.events.Add(ad)).Split("\nscene ");
            Assert.Contains("button VideoAdButton/button", watched[1]);
            Assert.Contains("Wealth BonusIncome RUBIES 5", watched[1]);
            Assert.Contains("You got 5 [ruby]", watched[2]);
            Assert.DoesNotContain("button VideoAdButton", watched[2]);

            // On the second run the 600-second cooldown from the first view has not passed, so the
            // button is missing and the log shows the failed condition.
            string cooling = Play(map, prefs, server => server.events.Add(ad));
            Assert.Contains("GetLastShownAt(place) + cfg.cooldownSeconds > Utils.GetUnixTime()", cooling);
            Assert.DoesNotContain("button VideoAdButton", cooling);

            // With the cooldown off and a limit of 1 per day, the single view from the first run
            // already uses up the day.
            ad["cooldownSeconds"] = 0;
            ad["limitPerDay"] = 1;
            string limited = Play(map, prefs, server => server.events.Add(ad));
            Assert.Contains("CheckLimitPerDay", limited);
            Assert.DoesNotContain("button VideoAdButton", limited);
        }
        finally
        {
            Environment.SetEnvironmentVariable("ADS_TEST_FILL", null);
        }
    }

    /// <summary>
    /// Ids are 900 plus the place's enum value, so each place gets a distinct id. startTo =
    /// long.MaxValue keeps the event from expiring.
    /// </summary>
    static VideoAdEvent Event(VideoAdsPlace place, AdType type, int cooldown = 0, int perDay = 0, int atOnce = 0, int period = 0)
    {
        return new VideoAdEvent
        {
            id = 900 + (int)place, eventType = SpecialEventType.VIDEO_AD, place = place.ToString(), adType = type,
            rewardType = RewardType.RUBIES, rewardAmount = 5, cooldownSeconds = cooldown, limitPerDay = perDay,
            limitAtOnce = atOnce, showPeriod = period, startTo = long.MaxValue
        };
    }

    // A fresh manager configured again, as after a restart; what it kept in PlayerPrefs stays.
    static void Restart(params VideoAdEvent[] events)
    {
        // Destroy only queues the object in Engine.destroyQueue, and the frame run carries it out
        // before the configs are set again.
        Object.Destroy(UnityAdManager.Instance.gameObject);
        Engine.RunFrame();
        foreach (VideoAdEvent e in events)
        {
            UnityAdManager.SetConfig(e.place, e);
        }
    }

    static void FreshPlayer(bool fill)
    {
        // The new directory is set before Wealth.Init so that Init already runs with it in place.
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", HostRun.NewPrefsDir());
        Wealth.Init();
        Advertisement.Initialize("test", true);
        Advertisement.testFill = fill;
    }

    static bool Show(VideoAdsPlace place)
    {
        // finished stays null if the callback is not called during ShowAd. In that case the
        // assertion compares shown with itself and passes. If the callback is called, its value
        // must equal the return value: true and false would fail.
        bool? finished = null;
        bool shown = UnityAdManager.ShowAd(place, success => finished = success);
        Assert.Equal(shown, finished ?? shown);
        return shown;
    }

    [Fact]
    public void TheDailyCountStartsAgainAfterMidnightAndAnExpiredEventIsNeverReady()
    {
        FreshPlayer(true);
        VideoAdEvent daily = Event(VideoAdsPlace.BeforeLose, AdType.UnityAds, perDay: 1);
        VideoAdEvent expired = Event(VideoAdsPlace.WorldMapAndShop, AdType.UnityAds);
        // One millisecond in the past, so the event has already ended.
        expired.startTo = Utils.UnixTimeMillis() - 1;
        Restart(daily, expired);
        Assert.False(UnityAdManager.IsReady(VideoAdsPlace.WorldMapAndShop));
        Assert.True(Show(VideoAdsPlace.BeforeLose));
        // perDay is 1, so the second show that day is refused.
        Assert.False(Show(VideoAdsPlace.BeforeLose));
        Assert.InRange(UnityAdManager.TimeLeft(VideoAdsPlace.BeforeLose), 1, 24 * 3600);
        // Storing a time one second ago for this event's midnight key makes the day count roll
        // over, so the place is ready again.
        PlayerPrefs.SetInt("UnityAdsMidnight_" + daily.id, Utils.GetUnixTime() - 1);
        Assert.True(UnityAdManager.IsReady(VideoAdsPlace.BeforeLose));
    }

    [Fact]
    public void PerLevelLimitEndsWithANewGameAndShowPeriodSkipsAllButEverySecond()
    {
        FreshPlayer(true);
        Wealth.playerWealth.noAds = true;
        Restart(Event(VideoAdsPlace.BeforeLose, AdType.UnityAds, atOnce: 1), Event(VideoAdsPlace.WinLevelAuto, AdType.ZenmerexHouseAds, period: 2));
        Assert.True(Show(VideoAdsPlace.BeforeLose));
        Assert.False(UnityAdManager.IsReady(VideoAdsPlace.BeforeLose));
        // A new game clears the per-game count that atOnce: 1 had used up.
        UnityAdManager.OnGameStart();
        Assert.True(UnityAdManager.IsReady(VideoAdsPlace.BeforeLose));

        // C# evaluates the array elements left to right, so the calls happen in order. With period
        // 2, the first and third calls are skipped and the second and fourth show.
        Assert.Equal(new[] { false, true, false, true }, new[] { Show(VideoAdsPlace.WinLevelAuto), Show(VideoAdsPlace.WinLevelAuto), Show(VideoAdsPlace.WinLevelAuto), Show(VideoAdsPlace.WinLevelAuto) });
        // LoseLevelAuto got no config in this Restart, so nothing can show there.
        Assert.False(Show(VideoAdsPlace.LoseLevelAuto));
    }

    [Fact]
    public void AnAdStillLoadingIsNotReadyAndAVideoAskedForMeanwhileShowsOnceLoaded()
    {
        FreshPlayer(false);
        Restart(Event(VideoAdsPlace.WinLevelAuto, AdType.AdMobMediationInterstitial), Event(VideoAdsPlace.BeforeLose, AdType.UnityAds));
        // Without fill, the interstitial is not loaded yet, so the show is refused.
        Assert.False(Show(VideoAdsPlace.WinLevelAuto));
        bool? finished = null;
        UnityAdManager.ShowAdWhenReady(VideoAdsPlace.BeforeLose, success => finished = success);
        Engine.RunFrame();
        // One frame with testFill false leaves the request waiting and the callback uncalled. The
        // next frame, after fill is on, finishes it with true.
        Assert.Null(finished);
        Advertisement.testFill = true;
        Engine.RunFrame();
        Assert.True(finished);
    }

    [Fact]
    public void AnAdMobVideoClosedEarlyFinishesUnrewardedAndTheNextOneRewardsOnce()
    {
        FreshPlayer(false);
        // The chained assignment sets both static flags to true.
        RewardBasedVideoAd.testFill = RewardBasedVideoAd.testClosedEarly = true;
        try
        {
            Restart(Event(VideoAdsPlace.BeforeLose, AdType.AdMobAds));
            List<bool> finished = new List<bool>();
            UnityAdManager.ShowAd(VideoAdsPlace.BeforeLose, finished.Add);
            RewardBasedVideoAd.testClosedEarly = false;
            UnityAdManager.TryPreloadAd(new List<VideoAdsPlace> { VideoAdsPlace.BeforeLose });
            UnityAdManager.ShowAd(VideoAdsPlace.BeforeLose, finished.Add);
            // The list shows that each callback was called exactly once, in order: the ad closed
            // early gave false, and the one after the flag was cleared and the place preloaded
            // gave true.
            Assert.Equal(new[] { false, true }, finished);
        }
        finally
        {
            // These static flags outlive the test, so they are reset even on failure.
            RewardBasedVideoAd.testFill = RewardBasedVideoAd.testClosedEarly = false;
        }
    }

    [Fact]
    public void TheHouseAdIsTheVipOfferAndIsSkippedForVipAndNoAdsPlayers()
    {
        FreshPlayer(false);
        GameObject holder = new GameObject("popups");
        GameObject offer = new GameObject("PremiumPopup");
        // The offer object is made inactive before it is parented under the holder.
        offer.SetActive(false);
        offer.transform.SetParent(holder.transform);
        offer.AddComponent<PremiumPopup>().buyButton = offer.AddComponent<PriceButton>();
        holder.AddComponent<PopupManager>().Popups.Add(offer.GetComponent<PremiumPopup>());
        // ManualAwake is called after Popups already holds the offer.
        holder.GetComponent<PopupManager>().ManualAwake();
        ZenmerexHelper.CheckZenmerexOffers();

        int closed = 0;
        Wealth.playerWealth.premium = true;
        GuiBase.ShowBigHouseAds(() => closed++);
        Wealth.playerWealth.premium = false;
        Wealth.playerWealth.noAds = true;
        GuiBase.ShowBigHouseAds(() => closed++);
        // Both the premium and the noAds player get the close callback at once, without any popup,
        // so closed is 2.
        Assert.Equal(2, closed);

        Wealth.playerWealth.noAds = false;
        GuiBase.ShowBigHouseAds(() => closed++);
        PremiumPopup shown = (PremiumPopup)Object.FindObjectOfType(typeof(PremiumPopup));
        // For a normal player the callback waits until the shown popup is closed, so closed goes
        // from 2 to 3 only at Close.
        Assert.Equal(2, closed);
        shown.Close();
        Assert.Equal(3, closed);
        // Cleanup: the list is emptied and the manager set up again, then the holder is destroyed
        // and a frame run, so these objects are gone before later tests look for popups.
        holder.GetComponent<PopupManager>().Popups.Clear();
        holder.GetComponent<PopupManager>().ManualAwake();
        Object.Destroy(holder);
        Engine.RunFrame();
    }
}
