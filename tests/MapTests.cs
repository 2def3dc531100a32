/*
 * Checks the world map and player progress. Some tests run the host with HostRun.Play and split
 * its dump with Screens. Others call ProgressLogic, Wealth, Saves, AllLevels and CampaignMapUnity
 * directly after FreshProgress points prefs at a new empty directory. WealthPrefs and
 * BoardTests.Prefs write prefs.json before a run. Passing the same prefs directory to two runs
 * carries saved state across a restart.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Path prefix of the level buttons in the map dump. A "/locked", "/label" or "/star1" suffix
    /// shows each button's state.
    /// </summary>
    const string Buttons = "WorldMapLogic/worldMapSimpleScript/levelButtonParent/";

    static string[] Screens(string output)
    {
        // Multiline makes ^ match at every line start, so only a "scene " beginning a line splits.
        // Element 0 is the output before the first screen.
        return Regex.Split(output, "^scene ", RegexOptions.Multiline);
    }

    [Fact]
    public void PlayOpensTheMapWhoseCampaignsArePagedAndSelected()
    {
        // s[1] is the map's first page, s[2] the next page, s[3] the campaign selection popup and
        // s[4] the map after FirstCampaign is chosen.
        string[] s = Screens(HostRun.Play("wait 1;click playButton;wait 2;show;click nextPage;show;click campaignSelectionButton;wait 1;show;click FirstCampaign;wait 1;show"));
        Assert.StartsWith("3", s[1]);
        Assert.Contains("campaignName: Diamond Valley", s[1]);
        Assert.Contains(Buttons + "LevelFirstCampaign1/label: 1", s[1]);
        Assert.Contains(Buttons + "LevelFirstCampaign2/locked", s[1]);
        Assert.DoesNotContain(Buttons + "LevelFirstCampaign1/locked", s[1]);
        Assert.Contains("campaignName: Ruby Caves", s[2]);
        Assert.Contains(Buttons + "LevelSecondCampaign1/label: ", s[2]);
        Assert.DoesNotContain("LevelFirstCampaign", s[2]);
        Assert.Contains("popup CampaignSelectionScreen", s[3]);
        Assert.Contains("CampaignSelectionScreen(Clone)/SecondCampaign", s[3]);
        Assert.Contains("campaignName: Diamond Valley", s[4]);
        Assert.DoesNotContain("popup", s[4]);
    }

    // Cheats on and a save holding these rubies and lives (refilled just now).
    static string WealthPrefs(int rubies, int lives)
    {
        string prefs = HostRun.NewPrefsDir();
        // livesRefillFrom is written as now, in the round-trip "o" format, so the run starts with
        // the given lives counted from this moment.
        string wealth = "{\"rubies\":" + rubies + ",\"lives\":" + lives + ",\"livesRefillFrom\":\"" + DateTime.UtcNow.ToString("o") + "\"}";
        // The host keeps wealth as a JSON string inside prefs.json, so JsonConvert.ToString quotes
        // and escapes the inner object.
        File.WriteAllText(Path.Combine(prefs, "prefs.json"), "{\"Cheats\":1,\"wealth\":" + Newtonsoft.Json.JsonConvert.ToString(wealth) + "}");
        return prefs;
    }

    [Fact]
    public void WinningLevelOneWithTheCheatGivesStarsUnlocksLevelTwoAndSurvivesARestart()
    {
        string prefs = WealthPrefs(7, 3);
        string output = HostRun.Play("wait 1;click playButton;wait 2;show;click shopButton;wait 1;show;click BuyScreenNew(Clone)/CloseButton;click LevelFirstCampaign1;wait 3;show;click PlayButton;wait 1;key F8;wait 1;show;key F11;wait 25;click WinLevelPopup(Clone)/CloseButton;wait 2;show", prefs); // the cheat finishes the level twice, so the house ad is up too
        string[] won = Screens(output);
        // The second run reuses the prefs directory, so its map must show the progress won in the
        // first run.
        string[] again = Screens(HostRun.Play("wait 1;click playButton;wait 2;show;key F11;wait 2;show", prefs));
        Assert.Contains("ResourceListener/rubiesLabel: 7 [ruby]", won[1]);
        Assert.Contains("ResourceListener/livesLabel: 3 [life]", won[1]);
        Assert.Contains("popup BuyScreenNew", won[2]);
        Assert.Contains("grid/Rubies1/rubies: 25 [ruby]", won[2]);
        Assert.StartsWith("2", won[3]);
        // Starting the level spends a life, so 3 lives on the map become 2 in the game scene.
        Assert.Contains("ResourceListener/livesLabel: 2 [life]", won[3]);
        // After F8 the 7 rubies read 1007, so that key adds 1000.
        Assert.Contains("ResourceListener/rubiesLabel: 1007 [ruby]", won[4]);
        // The log must show map, game and map again in that order, each scene printed after its
        // "plays" line.
        Assert.Matches("(?s)plays Map.*scene 3.*plays Game.*scene 2.*plays Map.*scene 3", output);
        // Both the map after the win and the map after the restart show a star on level 1, level 2
        // unlocked and level 3 still locked.
        foreach (string map in new[] { won[5], again[1] })
        {
            Assert.StartsWith("3", map);
            Assert.Contains(Buttons + "LevelFirstCampaign1/star1", map);
            Assert.DoesNotContain(Buttons + "LevelFirstCampaign2/locked", map);
            Assert.Contains(Buttons + "LevelFirstCampaign3/locked", map);
        }
        Assert.Contains("campaignMapLevelListener/levelLabel: 14", again[2]);
    }

    [Fact]
    public void NextOrRetryWithoutLivesOpensTheLivesShopAndItsCloseLeadsToTheMap()
    {
        // Two ways to end the level: F11 followed by Next, and F11 with ctrl followed by Retry.
        // Both run in a loop with the same prefs setup.
        foreach (string end in new[] { "key F11;wait 15;click NextButton", "key F11 ctrl;wait 10;click RetryButton" })
        {
            // With 1 life, starting the level leaves 0, so Next or Retry must open the lives shop
            // instead of another level.
            string[] s = Screens(HostRun.Play("wait 1;click playButton;wait 2;click LevelFirstCampaign1;wait 3;click PlayButton;wait 1;" + end + ";wait 2;show;click LifeAndPremiumPopup(Clone)/CloseButton;wait 2;show", WealthPrefs(0, 1)));
            Assert.Contains("popup LifeAndPremiumPopup", s[1]);
            Assert.StartsWith("3", s[2]);
            Assert.DoesNotContain("popup LifeAndPremiumPopup", s[2]); // the cheat's second win comes when its random bonus burn ends, and its house ad may show on the map
        }
    }

    [Fact]
    public void PlayAfterTheLastCampaignStartsTheLevelLeftAndClosingTheCompletedGamePopupLeadsToTheMap()
    {
        string prefs = BoardTests.Prefs(p => // as a level update leaves it: a level added to the first campaign after both were done
        {
            foreach (Campaign campaign in new[] { Campaign.FirstCampaign, Campaign.SecondCampaign })
            {
                // FirstCampaign levels 1 to 3 and SecondCampaign levels 1 to 10 are marked
                // completed. Then FirstCampaign 4 and SecondCampaign 10 are unlocked, so
                // FirstCampaign 4 is the only level left.
                for (int i = campaign == Campaign.FirstCampaign ? 3 : 10; i > 0; i--)
                {
                    p.GetCampaignProgress(campaign).GetLevelProgress(i).state = LevelStatus.Completed;
                }
                p.GetCampaignProgress(campaign).UnlockLevel(campaign == Campaign.FirstCampaign ? 4 : 10);
            }
        });
        // Play on the map opens that level's MissionPopup in the game scene (s[1]). Winning it and
        // pressing Next shows CompletedGamePopup (s[2]); closing it returns to the map (s[3]).
        string output = HostRun.Play("wait 1;click playButton;wait 2;click PlayButton;wait 2;show;click PlayButton;wait 1;key F11;wait 15;" +
            "click WinLevelPopup(Clone)/NextButton;wait 2;show;click CompletedGamePopup(Clone)/CloseButton;wait 2;show", prefs);
        string[] s = Screens(output);
        Assert.StartsWith("2", s[1]);
        Assert.Contains("popup MissionPopup", s[1]);
        Assert.Contains("popup CompletedGamePopup", s[2]);
        Assert.StartsWith("3", s[3]);
        Assert.DoesNotContain("popup CompletedGamePopup", s[3]);
        Assert.Contains("campaignMapLevelListener/levelLabel: 14", s[3]);
        Assert.Contains("Campaign completed: FirstCampaign", output);
        Assert.DoesNotContain("[error]", output);
    }

    static void FreshProgress()
    {
        // The variable is set in this process, so the prefs read and written by the in-process
        // calls below use a new empty directory.
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", HostRun.NewPrefsDir());
        AllLevels.InitializeLevels();
        // Levels are initialized before a default save replaces The.progress, so no earlier test's
        // progress leaks in.
        The.progress = Progress.CreateDefaultSave();
    }

    [Fact]
    public void StarsGrowWithTheScoreUpToTheMaximum()
    {
        FreshProgress();
        int target = The.campaigns.GetLevel(Campaign.FirstCampaign, 1).TargetScore;
        // Worked thresholds with target T: score 0 gives 0 stars, 1 up to 2T-1 gives 1, 2T gives
        // 2, and 100T is capped at 3. Level 99, which has no config, gives 0.
        Assert.Equal(0, ProgressLogic.GetStars(Campaign.FirstCampaign, 1, 0));
        Assert.Equal(1, ProgressLogic.GetStars(Campaign.FirstCampaign, 1, 1));
        Assert.Equal(1, ProgressLogic.GetStars(Campaign.FirstCampaign, 1, target * 2 - 1));
        Assert.Equal(2, ProgressLogic.GetStars(Campaign.FirstCampaign, 1, target * 2));
        Assert.Equal(3, ProgressLogic.GetStars(Campaign.FirstCampaign, 1, target * 100));
        Assert.Equal(0, ProgressLogic.GetStars(Campaign.FirstCampaign, 99, target * 100));
    }

    [Fact]
    public void CompletingLevelsUnlocksTheNextAndTheLastOpensTheNextCampaign()
    {
        FreshProgress();
        LevelConfigAbstract first = The.campaigns.GetLevel(Campaign.FirstCampaign, 1);
        ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, first.TargetScore * 3);
        // A later completion with a lower score of 1 must not lower the 3 stars recorded first.
        ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1);
        Assert.Equal(3, ProgressLogic.GetStars(first));
        Assert.Equal(LevelStatus.Unlocked, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 2).state);
        Assert.Equal(LevelStatus.Locked, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 3).state);
        // The highest unlocked level prints as campaign/level.
        Assert.Equal("FirstCampaign/2", ProgressLogic.GetMaxUnlockedLevelAndCampaign().ToString());
        Assert.Same(The.campaigns.GetLevel(Campaign.FirstCampaign, 2), ProgressLogic.GetNextUnlockedLevel());

        int last = The.campaigns.GetLevelCount(Campaign.FirstCampaign);
        // Completing every remaining FirstCampaign level completes that campaign and unlocks
        // SecondCampaign level 1, but not the whole game.
        for (int i = 2; i <= last; i++)
        {
            ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, i, 1);
        }
        Assert.True(ProgressLogic.IsCampaignCompleted(Campaign.FirstCampaign));
        Assert.False(ProgressLogic.IsGameCompleted());
        Assert.Equal(Campaign.SecondCampaign, ProgressLogic.GetMaxUnlockedCampaign(LevelType.Normal));
        Assert.Equal(LevelStatus.Unlocked, ProgressLogic.GetLevelProgress(Campaign.SecondCampaign, 1).state);
        Assert.Equal(last, ProgressLogic.GetTotalCompletedLevelsCount(The.progress));
    }

    [Fact]
    public void ALevelWithRequirementsStaysLockedAfterThePreviousIsCompleted()
    {
        FreshProgress();
        LevelConfigAbstract second = The.campaigns.GetLevel(Campaign.FirstCampaign, 2);
        // The level config returned by GetLevel is the one the rest of the process uses, so the
        // finally block restores requirements to null for later tests.
        second.levelParameters.requirements = new LevelRequirements { stars = 10 };
        try
        {
            ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1);
            Assert.Equal(LevelStatus.Locked, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 2).state);
            Assert.Equal("FirstCampaign/1", ProgressLogic.GetMaxUnlockedLevelAndCampaign().ToString());
        }
        finally
        {
            second.levelParameters.requirements = null;
        }
    }

    [Fact]
    public void LivesRefillOverTimeUpToTheMaximumAndAreSpentOneByOne()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", HostRun.NewPrefsDir());
        // One life, with the refill clock started 65 minutes ago.
        Wealth.playerWealth = new PlayerWealth { lives = 1, livesRefillFrom = DateTime.UtcNow.AddMinutes(-65) };
        Wealth.CheckAndGiveLives();
        // The second call adds nothing beyond the 3 lives the first one gave.
        Wealth.CheckAndGiveLives();
        Assert.Equal(3, Wealth.Get(WealthType.LIVES));
        Assert.False(Wealth.IsLivesFull(true));
        // A refill clock a full day old fills lives to MaxLives.
        Wealth.playerWealth.livesRefillFrom = DateTime.UtcNow.AddDays(-1);
        Wealth.CheckAndGiveLives();
        Assert.Equal(Wealth.MaxLives, Wealth.Get(WealthType.LIVES));
        Assert.True(Wealth.IsLivesFull(false));

        Wealth.playerWealth.lives = 1;
        Assert.True(Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife));
        // The first spend takes the only life. The second finds 0 and fails.
        Assert.False(Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife));
        Assert.False(Wealth.IsLivesFull(true));
        Wealth.playerWealth.premium = true;
        // With premium set, lives are unlimited; IsLivesFull then reports true with the true
        // argument and false with false.
        Assert.True(Wealth.HasUnlimitedLives());
        Assert.True(Wealth.IsLivesFull(true));
        Assert.False(Wealth.IsLivesFull(false));
    }

    [Fact]
    public void SavesLoadWhatWasSavedAndReplaceABrokenSave()
    {
        FreshProgress();
        ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1);
        ProgressAbstract loaded = Saves.LoadSave(false);
        Assert.Equal(LevelStatus.Completed, loaded.GetCampaignProgress(Campaign.FirstCampaign).GetLevelProgress(1).state);

        // Changing one value inside the stored Progress text makes LoadSave(false) reject it.
        // LoadSave(true) returns a new default save instead.
        PlayerPrefs.SetString("Progress", PlayerPrefs.GetString("Progress").Replace("\"MaxScores\":1", "\"MaxScores\":9"));
        Assert.Null(Saves.LoadSave(false));
        ProgressAbstract fresh = Saves.LoadSave(true);
        Assert.Equal(0, ProgressLogic.GetTotalCompletedLevelsCount(fresh));
        Assert.Equal(LevelStatus.Unlocked, fresh.GetCampaignProgress(Campaign.FirstCampaign).GetLevelProgress(1).state);
    }

    [Fact]
    public void LevelsSortAroundAnEmptyEntryAndALevelWithoutItsConfig()
    {
        AllLevels.InitializeLevels();
        System.Collections.Generic.List<LevelParameters> shipped = AllLevels.instance.levelParameters;
        AllLevels levels = new GameObject("levels").AddComponent<AllLevels>();
        // The input holds a null entry, shipped level 2, parameters with indexTotal 3 and no
        // config, and shipped level 1, out of order.
        levels.levelParameters = new System.Collections.Generic.List<LevelParameters> { null, shipped[1], new LevelParameters { indexTotal = 3 }, shipped[0] };
        levels.SortLevels();
        // The two shipped levels come first in their index order, and the two entries without a
        // config come last as null.
        Assert.Equal(new[] { shipped[0].levelConfig, shipped[1].levelConfig, null, null }, levels.GetLevels());
        UnityEngine.Object.Destroy(levels.gameObject);
    }

    [Fact]
    public void TheMapScrollsOnlyAlongItsDirectionAndStaysInsideTheMap()
    {
        if (Camera.main == null)
        {
            // A main camera is created only if the scene has none, since the map clamps against
            // Camera.main.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        }
        Transform view = Camera.main.transform;
        view.position = new Vector3(0, 3, -10);
        CampaignMapUnity map = new GameObject("map").AddComponent<CampaignMapUnity>();
        GameObject art = new GameObject("art");
        art.transform.SetParent(map.transform, false);
        // The art is 100 by 20, so the map spans x from -50 to 50.
        art.transform.localScale = new Vector3(100, 20, 1);
        art.AddComponent<SpriteRenderer>();
        map.mapScrollType = MapScrollType.Horizontal;
        map.SetCollider();
        float halfWidth = UIUtils.GetCameraWidth() / 2f;
        // A horizontal map ignores y and clamps x, so the far target stops at 50 - halfWidth with
        // y still 3.
        map.SetScrollAbsolute(new Vector3(1000, -1000, 0), true);
        Assert.Equal(50 - halfWidth, view.position.x, 3);
        Assert.Equal(3f, view.position.y);
        // Percent 0 moves to the left edge, -50 + halfWidth. The second value does not move y on a
        // horizontal map.
        map.SetScrollPercent(0f, 1f, true);
        Assert.Equal(-50 + halfWidth, view.position.x, 3);
        Assert.Equal(3f, view.position.y);
        // The visible width over the 100-wide map is 2·halfWidth/100, which equals halfWidth/50.
        Assert.Equal(halfWidth / 50f, map.GetScreenSizePercent().x, 3);
        Assert.Equal(0.5f, map.GetScreenSizePercent().y, 3);
    }

    [Fact]
    public void InBotModeTheAutofocusedButtonIsClickedWithoutAnExceptionThoughItsListenerOnlyHovers()
    {
        foreach (AutoFocusButton left in UnityEngine.Object.FindObjectsOfType<AutoFocusButton>())
        {
            UnityEngine.Object.Destroy(left); // one in a scene an earlier test loaded would take the timeout that all autofocus buttons share
        }
        // This frame completes the destroys above before the new button is registered.
        Engine.RunFrame();
        GameObject button = new GameObject("button");
        int clicks = 0;
        EventDelegate.Set(button.AddComponent<UIButton>().onClick, () => clicks++);
        // A hover-only listener is added as well, to check that the autofocus click still happens
        // with it.
        UIEventListener.Get(button).onHover = (go, state) => { };
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        // Console output is captured so a stack trace that mentions AutoFocusButton would show up
        // in the log.
        Console.SetOut(log);
        GlobalSetup.bot = true;
        try
        {
            AutoFocusButton.Set(button);
            for (int i = 0; i < 45; i++)
            {
                Engine.RunFrame(); // half a second before the tween, half a second of it
            }
        }
        finally
        {
            GlobalSetup.bot = false;
            Console.SetOut(stdout);
            UnityEngine.Object.Destroy(button);
        }
        // In bot mode, exactly one onClick must fire over the 45 frames.
        Assert.Equal(1, clicks);
        Assert.DoesNotContain("at AutoFocusButton", log.ToString()); // no exception from its finished tween
    }
}
