/*
 * Static hub for cross-screen game logic: notification settings, a popup chain for login bonuses
 * and friend gifts, share data for a won level, developer cheat keys, a counted pause, booster
 * stock, level rewards and dynamic difficulty. Boosters come from two pools that are counted
 * together: a persistent count in The.progress.Boosters, which is saved, and an in-memory
 * temporary count in TempBoosters. Spending takes from the temporary pool first. Pause and Unpause
 * are meant to be called in pairs, because a shared counter decides when the game actually
 * resumes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalLogic
{
    /// <summary>
    /// Gates the mass-gift popup in ShowGiftsAndBonusesPopup, which shows it only while this is
    /// false and then sets it back to true, so it appears once per reset.
    /// </summary>
    internal static bool shownMassGiftRequest = true;

    /// <summary>
    /// Stores the choice locally first, then tells the server. The server request is sent only if
    /// GetUpdateDataRequest returns one. Any value other than 1 counts as disabled, so
    /// blockNotifications becomes true.
    /// </summary>
    public static void SetEnableNotifications(int enable)
    {
        Prefs.SetInt(PrefsKind.EnableNotifications, enable);
        Prefs.Save();

        UpdateDataRequest req = UpdateDataRequest.GetUpdateDataRequest(string.Empty);

        if (req != null)
        {
            req.blockNotifications = (enable != 1);
            Server.SendPostRequest(req, null);
        }
    }

    public static bool NotificationsEnabled()
    {
        // Missing preference defaults to 1, so notifications count as enabled until the user turns
        // them off.
        int enable = Prefs.GetInt(PrefsKind.EnableNotifications, 1);

        return (enable == 1);
    }

    /// <summary>
    /// Shows one popup per call and passes itself as the close callback, so closing each popup
    /// shows the next one. Login bonuses come first, then friend gifts, then the mass-gift request.
    /// The chain ends when none of the three branches applies. Nothing runs inside a game scene or
    /// while a game logic instance exists.
    /// </summary>
    public static void ShowGiftsAndBonusesPopup()
    {
        // When auth is enabled but no session exists yet, the chain cannot start and the call is
        // skipped.
        if (Auth.currentAuth == null && Auth.IsAuthEnabled())
        {
            Debug.Log(@"ShowGiftsAndBonusesPopup not ready - currentAuth =null");
            return;
        }

        if (!The.scenesLogic.IsGameScene() && The.gameLogicAbstract == null)
        {
            if (Auth.loginData == null)
            {
                Debug.LogError("NULL Auth.loginData!!");
            }
            if (Auth.loginData != null && Auth.loginData.bonuses.Count > 0)
            {
                Debug.Log("Found bonuses, size:" + Auth.loginData.bonuses.Count);
                foreach (BonusResponse bonusResponse in Auth.loginData.bonuses)
                {
                    Debug.Log("Bonus: " + bonusResponse);
                }
                // The popup is shown and the bonus applied before the bonus is removed from the
                // list, so the next call in the chain reads the following bonus at index 0.
                BonusResponse firstBonus = Auth.loginData.bonuses[0];
                RewardHelper.ShowPopup(firstBonus, ShowGiftsAndBonusesPopup);
                ApplyBonusIfPossible(firstBonus);
                Auth.loginData.bonuses.RemoveAt(0);
            }
            else if (Friends.GiftCount() > 0)
            {
                GiftResponse firstGift = Friends.GetFirstGift();
                // A gift already in the mailbox gets no popup, but it is still removed below, so
                // the chain never stalls on it.
                if (!The.progress.mailbox.Contains(firstGift))
                {
                    GuiBase.GiftResponsePopups(firstGift, Friends.currentGifts, ShowGiftsAndBonusesPopup);
                    GuiBase.UpdateResourceListeners(ResourceType.Mail, "RemoveAt0InRecheck");
                }
                Friends.RemoveFirstGift();
            }
            else if (Auth.CanGiftsBeSentNow() && !shownMassGiftRequest)
            {
                shownMassGiftRequest = true;
                SendMassGiftPopup.ShowPopup(GiftType.LIFE, ShowGiftsAndBonusesPopup);
            }
        }
    }

    /// <summary>
    /// Ruby bonuses are applied locally only when the partner config has localWealth set. With it
    /// unset, ruby bonuses are shown in the popup but not processed here. Every other reward type
    /// is always processed.
    /// </summary>
    private static void ApplyBonusIfPossible(BonusResponse bonusResponse)
    {
        if (bonusResponse.rewardType == RewardType.RUBIES)
        {
            if (The.partnerSetup.currentPartnerConfig.localWealth)
            {
                RewardHelper.Process(bonusResponse);
            }
        }
        else
        {
            RewardHelper.Process(bonusResponse);
        }
    }

    /// <summary>
    /// Builds the share payload from the current level and score, so The.levelAbstract and
    /// The.gameLogicAbstract must be set. The image path is the share folder + "Win/" + the highest
    /// unlocked normal campaign + "_" + stars + ".png", e.g. with 3 stars it ends in "_3.png".
    /// </summary>
    public static ShareObject GetShareObjectWin(int starsCount, DifficultyLevel difficultyLevel)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>
        {
            {"levelNumber", The.levelAbstract.levelParameters.indexTotal.ToString()},
            {"levelScore", The.gameLogicAbstract.score.ToString()},
            {"difficultyLevel", Localization.Get(difficultyLevel.ToString())},
            {"starCount", Utils.Multiply ( "*", starsCount )},
            {"starCountAmount", starsCount.ToString ()}
        };

        FriendInfo myInfo = Friends.GetMyInfo();
        // Falls back to a localized placeholder name when the player's own friend info is not
        // available.
        if (myInfo != null)
        {
            dict.Add("username", myInfo.name);
        }
        else
        {
            dict.Add("username", Localization.Get("Username"));
        }

        Campaign maxUnlockedCampaign = ProgressLogic.GetMaxUnlockedCampaign(LevelType.Normal);

        string img = ShareFunctions.GetImageFolder() + "Win/" + maxUnlockedCampaign + "_" + starsCount + ".png";
        ShareObject shareObject = new ShareObject(ShareActionTypes.Win, img, dict);
        shareObject.CurrentLevelIndex = The.levelAbstract.levelParameters.index;
        shareObject.CurrentLevelTotalIndex = The.levelAbstract.levelParameters.indexTotal;

        Debug.Log(shareObject);
        return shareObject;
    }

    public static void CheckGameKind()
    {
        if (The.gameKind == GameKind.None)
            The.gameKind = GameKind.Campaign;
    }


    // ----------- cheats --------------------

    private static void ToggleBot()
    {
        // Bot mode and fake purchases always switch together, and the time scale is re-applied
        // because GetTimeScale depends on the bot flag.
        GlobalSetup.bot = !GlobalSetup.bot;
        GlobalSetup.fakePurchases = GlobalSetup.bot;

        Utils.SetTimeScale(GlobalSetup.GetTimeScale());
    }

    /// <summary>
    /// Polled key handler. F2 with all three modifier flags set turns on developer mode even when
    /// cheats are off. All other keys work only when GlobalSetup.cheats is true.
    /// </summary>
    public static void Cheats()
    {
        if (Utils.GetKeyDown(KeyCode.F2, true, true, true))
        {
            EnableDeveloper();
        }

        if (!GlobalSetup.cheats)
        {
            return;
        }

        if (Utils.GetKeyDown(KeyCode.F2, false, false, false))
        {
            ToggleBot();
        }

        if ( Utils.GetKeyDown ( KeyCode.F5, false, false, false ) )
        {
            GlobalSetup.nguiEnabled = !(GlobalSetup.nguiEnabled);
        }
        if ( Utils.GetKeyDown ( KeyCode.F6, false, false, false ) )
        {
            GlobalSetup.showFps = !GlobalSetup.showFps;
        }

        if ( Utils.GetKeyDown ( KeyCode.Delete, true, true, true ) )
        {
            // Replaces progress with a fresh default save and pushes it to the server, overwriting
            // the stored progress there too.
            The.progress = The.setup.CreateDefaultSave();
            Saves.SaveProgressToServer();
        }


        if ( Utils.GetKeyDown ( KeyCode.KeypadPlus, false, false, false ) )
        {
            // Each press scales speed by 1.5 from the current Time.timeScale, e.g. 1 → 1.5 → 2.25,
            // clamped between 0.011 and 99. Minus divides by 1.5 with bounds 0.01 and 100.
            GlobalSetup.defaultTimeScale = Mathf.Clamp ( Time.timeScale * 1.5f, 0.011f, 99f );
            Utils.SetTimeScale(GlobalSetup.GetTimeScale());
        }
        else
        if ( Utils.GetKeyDown ( KeyCode.KeypadMinus, false, false, false ) )
        {
            GlobalSetup.defaultTimeScale = Mathf.Clamp ( Time.timeScale / 1.5f, 0.01f, 100f );
            Utils.SetTimeScale(GlobalSetup.GetTimeScale());
        }

        // Holding left shift slows to 0.1 and right shift speeds to 10, and releasing either sets
        // the scale to 1. Each shift check is skipped when time is stopped, so a pause is not
        // undone.
        if ( Input.GetKeyDown ( KeyCode.LeftShift ) && Math.Abs ( Time.timeScale ) > 0.0001f )
        {
            Utils.SetTimeScale(0.1f);
        }

        if ( Input.GetKeyDown ( KeyCode.RightShift ) && Math.Abs ( Time.timeScale ) > 0.0001f )
        {
            Utils.SetTimeScale(10f);
        }

        if ( Input.GetKeyUp ( KeyCode.LeftShift ) || Input.GetKeyUp ( KeyCode.RightShift ) )
        {
            if ( Math.Abs ( Time.timeScale ) > 0.0001f )
            {
                Utils.SetTimeScale(1f);
            }
        }
    }

    // -------- OTHER --------
    static bool isPaused;
    /// <summary>
    /// Nesting depth of Pause calls. The game resumes only when Unpause brings it back to zero or
    /// below.
    /// </summary>
    static int pauseCount;

    public static bool IsPaused()
    {
        return isPaused;
    }

    /// <summary>
    /// Clears any nesting left over, e.g. from unbalanced Pause/Unpause pairs, and restores the
    /// normal time scale.
    /// </summary>
    public static void ResetPause()
    {
        pauseCount = 0;
        isPaused = false;
        Utils.SetTimeScale(GlobalSetup.GetTimeScale());
    }

    public static void Pause()
    {
        // Every call pauses the three logic layers again. Time stops only in a game scene whose
        // logic allows popups to pause it, so outside that case the game only counts as paused
        // through isPaused.
        pauseCount ++;

        if (pauseCount > 0)
        {
            GameLogicAbstract.Pause();
            WorldMapLogic.Pause();
            MainMenuLogic.Pause();

            if (CanPopupsPauseGame())
            {
                Utils.SetTimeScale ( 0 );
            }

            isPaused = true;
        }
    }

    private static bool CanPopupsPauseGame()
    {
        return The.scenesLogic.IsGameScene() && The.gameLogicAbstract != null && The.gameLogicAbstract.CanPopupsPauseGame();
    }

    public static void Unpause()
    {
        // Decrements the counter. The layers resume only when the count drops to zero or below,
        // e.g. after two Pause calls the first Unpause leaves the game paused.
        pauseCount --;

        if (pauseCount <= 0)
        {
            isPaused = false;
            GameLogicAbstract.Unpause();
            WorldMapLogic.Unpause();
            MainMenuLogic.Unpause();

            // Time scale is restored only when Utils reports it paused, so a scale set by other
            // code while paused is left alone.
            if (Utils.IsPaused())
            {
                Utils.SetTimeScale(GlobalSetup.GetTimeScale());
            }
        }
    }

    public static void OnBoosterGiven(VideoAdsPlace place, SpellKind spellKind, int amount)
    {
        // Booster rewards from video ads go to the persistent pool and are saved immediately.
        AddBoosterCount(spellKind, amount, true);
        VideoAdRewardStat.Report(place, RewardType.BOOSTER, amount, spellKind.ToString ());
    }

    public static void OnBoosterBought(SpellKind spellKind, int amount, int boosterPrice)
    {
        // The level index reported is the current level's, or the highest unlocked one when no
        // level is loaded, or 0 if neither is known. The ruby balance after the purchase is
        // computed as the current balance minus the price, and the wealth itself is not changed
        // here.
        int boosterCount = AddBoosterCount(spellKind, amount, true);
        int total = 0;

        if (The.levelAbstract != null)
        {
            total = The.levelAbstract.levelParameters.indexTotal;
        } 
        else 
        {
            CampaignLevelIndex indexes = ProgressLogic.GetMaxUnlockedLevelAndCampaign();

            if ( indexes != null )
            {
                total = indexes.GetTotalIndex ();
            }
        }

        PurchaseItemStat.ReportPurchaseItem(spellKind.ToString(), total, amount, boosterCount, Wealth.Get(WealthType.RUBIES), -boosterPrice, Wealth.Get(WealthType.RUBIES)-boosterPrice);
        StatisticCollector.SendEventHit("Booster", spellKind.ToString(), "Bought", 1);
    }

    /// <summary>
    /// Temporary boosters live only in memory and are never saved. ClearTempBoosters zeroes them,
    /// and spending takes from them before the persistent count.
    /// </summary>
    private static Dictionary<SpellKind, int> TempBoosters = new Dictionary<SpellKind, int>();

    public static int GetTempBoosterCount(SpellKind spellKind)
    {
        if (!TempBoosters.ContainsKey(spellKind))
        {
            return 0;
        }

        return TempBoosters[spellKind];
    }

    /// <summary>
    /// Returns the sum of both pools and adds zero entries for the spell to both dictionaries, so
    /// later += and -= on them need no key check. Returns 0 without touching anything when no
    /// progress is loaded.
    /// </summary>
    public static int GetBoosterCount(SpellKind spellKind)
    {
        if (The.progress == null)
        {
            Debug.Log("No progress");
            return 0;
        }

        if (!The.progress.Boosters.ContainsKey(spellKind))
        {
            The.progress.Boosters[spellKind] = 0;
        }
        if (!TempBoosters.ContainsKey(spellKind))
        {
            TempBoosters.Add(spellKind, 0);
        }

        return TempBoosters[spellKind] + The.progress.Boosters[spellKind];
    }

    public static bool HasTempBooster(SpellKind spellKind)
    {
        if (!TempBoosters.ContainsKey(spellKind))
        {
            return false;
        }

        return TempBoosters[spellKind] > 0;
    }

    // Возвращает количество бустеров со учетом delta
    public static int AddBoosterCount(SpellKind spellKind, int delta, bool saveProgress = true)
    {
        // A negative delta is treated as spending: it is forwarded to ConsumeBoosterCount, which
        // takes its absolute value.
        if (delta < 0)
        {
            Debug.LogError("Adding spell " + spellKind + " of negative amount " + delta);

            return ConsumeBoosterCount(spellKind, delta, saveProgress);
        }

        if (The.progress == null)
        {
            Debug.LogError("The.progress is null!");
        }

        if (The.progress.Boosters == null)
        {
            The.progress.Boosters = new Dictionary<SpellKind, pint>();
        }
        if ( !The.progress.Boosters.ContainsKey ( spellKind ) )
        {
            The.progress.Boosters.Add ( spellKind, 0 );
        }

        The.progress.Boosters[spellKind] += delta;

        // Saving is skipped for a zero delta or when the caller asked not to save. The booster
        // button is refreshed in either case.
        if (delta != 0 && saveProgress)
        {
            Saves.SaveProgress();
        }

        IntegrationCallbacks.UpdateBoosterButton(spellKind);

        return The.progress.Boosters[spellKind];
    }

    // Возвращает количество бустеров со учетом delta
    public static int ConsumeBoosterCount(SpellKind spellKind, int deltaTotal, bool saveProgress = true)
    {
        if (deltaTotal < 0)
        {
            Debug.LogError("Removing spell " + spellKind + " of negative amount " + deltaTotal);
            // Either sign means the same amount, e.g. -3 and 3 both remove 3.
            deltaTotal = Math.Abs(deltaTotal);
        }

        int deltaTemp;
        int deltaPersistent;

        // Splits the amount so the temporary pool pays first, e.g. 2 temporary and a request of 5
        // gives deltaTemp 2 and deltaPersistent 3. With no temporary entry the persistent pool
        // pays everything.
        if (TempBoosters.ContainsKey(spellKind))
        {
            int tempCount = TempBoosters[spellKind];
            deltaTemp = deltaTotal;
            if (deltaTemp > tempCount)
            {
                deltaTemp = tempCount;
            }
            deltaPersistent = deltaTotal - deltaTemp;
        }
        else
        {
            deltaTemp = 0;
            deltaPersistent = deltaTotal;
        }

        if (deltaTemp != 0)
        {
            TempBoosters[spellKind] -= deltaTemp;
        }

        if (The.progress == null)
        {
            Debug.LogError("The.progress is null!");
        }

        if (The.progress.Boosters == null)
        {
            The.progress.Boosters = new Dictionary<SpellKind, pint>();
        }

        if (!The.progress.Boosters.ContainsKey(spellKind))
        {
            The.progress.Boosters.Add(spellKind, 0);
        }

        // Only a change to the persistent pool triggers a save, since temporary counts are never
        // stored. The value returned is the persistent count alone, without temporary boosters.
        if (deltaPersistent != 0)
        {
            The.progress.Boosters[spellKind] -= deltaPersistent;

            if (saveProgress)
            {
                Saves.SaveProgress();
            }
        }

        IntegrationCallbacks.UpdateBoosterButton(spellKind);

        return The.progress.Boosters[spellKind];
    }

    public static void AddTempBooster(SpellKind spellKind, int delta)
    {
        if (!TempBoosters.ContainsKey(spellKind))
        {
            TempBoosters.Add(spellKind, 0);
        }

        // Adds to the in-memory pool only, with no save. A negative delta lowers the temporary
        // count directly.
        TempBoosters[spellKind] += delta;

        IntegrationCallbacks.UpdateBoosterButton(spellKind);
    }

    public static void ClearTempBoosters()
    {
        // Iterates over a copy of the keys, because assigning through the indexer while
        // enumerating Keys would invalidate the enumerator.
        foreach (var spellKind in new List<SpellKind>(TempBoosters.Keys))
        {
            TempBoosters[spellKind] = 0;
            IntegrationCallbacks.UpdateBoosterButton(spellKind);
        }
    }

    /// <summary>
    /// Ruby rewards apply only for partners with real-money purchases disabled. The every-win
    /// amount is granted on each call, and the once amount and the level's own rewards only when
    /// justCompleted is true.
    /// </summary>
    public static void ApplyReward(LevelConfigAbstract level, bool justCompleted = false)
    {
        if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled)
        {
            int r = The.rubySetup.GetRubyRewardForMissionEveryWin(level.levelParameters.campaign, level.levelParameters.index);

            if (r > 0)
            {
                Wealth.Add(WealthType.RUBIES, r, TransactionType.BonusIncome);
                SmallItemPopup.ShowPopup(Icons.Ruby, string.Format(Localization.Get("RewardEveryWin"), r + " [ruby]"), null);
                Debug.Log ( "RewardEveryWin " + r );
            }

            if (justCompleted)
            {
                int ro = The.rubySetup.GetRubyRewardForMissionOnce(level.levelParameters.campaign, level.levelParameters.index);

                if (ro > 0)
                {
                    Wealth.Add(WealthType.RUBIES, ro, TransactionType.BonusIncome);
                    SmallItemPopup.ShowPopup(Icons.Ruby, string.Format(Localization.Get("RewardOnce"), ro + " [ruby]"), null);
                    Debug.Log ( "RewardOnce " + ro );
                }
            }
        }

        if (justCompleted)
        {
            if (level.levelParameters.rewards != null && level.levelParameters.rewards.Count > 0)
            {
                foreach (Reward reward in level.levelParameters.rewards)
                {
                    RewardHelper.Process(reward, 1);
                }
            }
        }
    }

    /// <summary>
    /// Scales a move or time limit for players who keep failing, only in campaign play with the
    /// DynamicDifficulty flag. The multiplier is 1 + bonus × whole intervals failed, capped at 3
    /// intervals. E.g. limit 50, interval 3, 7 fails, bonus 0.2: 7/3 ≈ 2.33 → 2 → 1.4 → 70. With an
    /// interval of 0, Mathf.Min picks the cap of 3.
    /// </summary>
    public static int GetLimitUsingDynamicDifficulty(LevelConfigAbstract level, int limit)
    {
        if (The.config.HasFlag(Flag.DynamicDifficulty) && The.gameKind == GameKind.Campaign)
        {
            float failInterval = level.levelParameters.dynamicDifficultyFailInterval;
            int timesFailed = ProgressLogic.GetLevelProgress(level.levelParameters.campaign, level.levelParameters.index).TimesFailed;

            if (timesFailed >= failInterval)
            {
                float bonus = level.levelParameters.dynamicDifficultyBonus;

                return (int)(limit * (1 + bonus * (int)Mathf.Min(timesFailed / failInterval, 3)));
            }
        }

        return limit;
    }

    /// <summary>
    /// Counts a campaign loss and reports it. A level with no progress entry gets a new unlocked
    /// one first. A manual loss is saved and reported but not counted toward dynamic difficulty.
    /// </summary>
    public static void UpdateTimesFailed(LostCondition condition)
    {
        if (The.gameKind == GameKind.Campaign)
        {
            LevelConfigAbstract levelConfig = The.levelAbstract;

            CampaignProgress campaignProgress = ProgressLogic.GetCampaignProgress(levelConfig.levelParameters.campaign);
            LevelProgress levelProgress;

            if (!campaignProgress.levelProgress.TryGetValue(levelConfig.levelParameters.index, out levelProgress))
            {
                // that level wasn't played before

                levelProgress = new LevelProgress();
                levelProgress.UnlockLevel();

                campaignProgress.levelProgress[levelConfig.levelParameters.index] = levelProgress;
            }

            if (condition != LostCondition.ManualLost)
            {
                levelProgress.TimesFailed++;
            }

            Saves.SaveProgressToServer();
            Server.ReportLevelLose(levelConfig.levelParameters.campaign, levelConfig.levelParameters.index, levelConfig.version, levelConfig.patchVersion, condition);
        }
    }

    /// <summary>
    /// With multiple world maps, scene indices start at 3 for the campaign whose enum value is 1,
    /// e.g. value 2 maps to scene 4. Without that flag every campaign uses scene 3.
    /// </summary>
    public static int GetWorldMapScene(Campaign campaign)
    {
        if (The.config.HasFlag(Flag.MULTIPLE_WORLDMAPS))
        {
            int sceneIndex = 3 + (int)campaign - 1;
            Debug.Log("Going to map: " + campaign + " index:" + sceneIndex);
            return sceneIndex;
        }

        return 3;
    }

    /// <summary>
    /// Tops up the temporary pool so that the combined count reaches at least count, e.g. a target
    /// of 3 with 1 owned adds 2. Nothing is removed when the player already has more.
    /// </summary>
    public static void AssureTempBooster(SpellKind spellKind, int count)
    {
        int currentCount = GetBoosterCount(spellKind);
        int delta = count - currentCount;

        if (delta > 0)
        {
            AddTempBooster(spellKind, delta);
        }
    }

    public static LevelConfigAbstract CreateLevelFromJson(string json)
    {
        // The host object survives scene loads so the level stays usable across the switch. It is
        // destroyed again if deserialization yields no level.
        GameObject go = new GameObject();
        UnityEngine.Object.DontDestroyOnLoad(go);
        LevelConfigAbstract levelConfig;
        LevelConfigAbstract component = The.setup.DeserializeLevelConfig(json, go, out levelConfig);

        if (levelConfig == null)
        {
            UnityEngine.Object.Destroy(go);
            return null;
        }

        go.name = component.Name;

        return levelConfig;
    }

    /// <summary>
    /// Turns on developer mode and unlocks profile, key-option and full multiplayer features in the
    /// current partner config. These changes are made in memory only.
    /// </summary>
    public static void EnableDeveloper()
    {
        GlobalSetup.developer = true;
        The.partnerSetup.currentPartnerConfig.profilesEnabled = true;
        The.partnerSetup.currentPartnerConfig.keyOptionsEnabled = true;
        The.partnerSetup.currentPartnerConfig.fullMultiplayer = true;
        The.partnerSetup.currentPartnerConfig.multiplayerDisabled = false;
    }

    public static void AddResources(SpellKind resource, int count)
    {
        // Adds to the persistent pool without saving. A negative count is treated as spending
        // through ConsumeBoosterCount.
        AddBoosterCount(resource, count, false);
    }

    public static int GetResourceCount(SpellKind spellKind)
    {
        return GetBoosterCount(spellKind);
    }
}
