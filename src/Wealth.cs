/*
 * Keeps the player's rubies, lives, purchase flags and unlimited-lives deadline in one static
 * PlayerWealth, loaded from PlayerPrefs by Init and written back as JSON by the methods that
 * change them. Init must run before AddLocally or AddPurchase, which use playerWealth without a
 * null check; until then Get and the Is/Has queries give 0 or false. Lives refill one per interval
 * counted from livesRefillFrom, which CheckAndGiveLives moves forward by whole intervals and
 * resets while lives are full. Ruby changes notify IntegrationCallbacks, life changes notify
 * GuiBase listeners.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public static class Wealth
{
    public const int MaxLives = 5;
    const string PrefsKey = "wealth";

    public static PlayerWealth playerWealth;

    public static void Init()
    {
        // An empty stored string counts as no save, same as a missing key.
        string json = PlayerPrefs.GetString(PrefsKey, null);
        // New players start with the ruby setup's starting amount and full lives.
        playerWealth = string.IsNullOrEmpty(json)
            ? new PlayerWealth { rubies = The.rubySetup.StartingRubies(), lives = MaxLives }
            : JsonConvert.DeserializeObject<PlayerWealth>(json);
    }

    public static void OnAuthorized()
    {
        CheckAndGiveLives();
        IntegrationCallbacks.OnRubiesChanged();
    }

    public static void Save()
    {
        PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(playerWealth));
        PlayerPrefs.Save();
    }

    public static int Get(WealthType wealthType)
    {
        if (playerWealth == null)
        {
            return 0;
        }
        // Any type other than RUBIES reads lives.
        return wealthType == WealthType.RUBIES ? playerWealth.rubies : playerWealth.lives;
    }

    public static void Add(WealthType wealthType, int amount, TransactionType transactionType)
    {
        AddLocally(wealthType, amount, transactionType, DateTime.UtcNow);
    }

    public static void AddLocally(WealthType wealthType, int amount, TransactionType transactionType, DateTime time)
    {
        if (wealthType == WealthType.RUBIES)
        {
            // No bounds here: Add can push lives past MaxLives and a negative amount can go below
            // zero; Consume is the checked path.
            playerWealth.rubies = playerWealth.rubies + amount;
        }
        else
        {
            playerWealth.lives = playerWealth.lives + amount;
        }
        Save();
        Debug.Log("Wealth " + transactionType + " " + wealthType + " " + amount + ": " + Get(wealthType));
        if (wealthType == WealthType.RUBIES)
        {
            IntegrationCallbacks.OnRubiesChanged();
        }
        else
        {
            GuiBase.UpdateResourceListeners(ResourceType.Lives, "Wealth " + transactionType);
        }
    }

    public static bool Consume(WealthType wealthType, int amount, TransactionType transactionType)
    {
        // A short balance is left unchanged: 3 rubies and a cost of 5 gives false.
        if (Get(wealthType) < amount)
        {
            return false;
        }
        AddLocally(wealthType, -amount, transactionType, DateTime.UtcNow);
        return true;
    }

    public static void AddPurchase(bool premium, bool noAds)
    {
        // OR-ing means a flag, once set, stays set.
        playerWealth.premium |= premium;
        playerWealth.noAds |= noAds;
        Save();
    }

    public static bool IsPremiumAccount()
    {
        return playerWealth != null && playerWealth.premium;
    }

    public static bool IsNoAdsAccount()
    {
        return playerWealth != null && playerWealth.noAds;
    }

    public static bool HasUnlimitedLives()
    {
        // Premium counts as unlimited lives whatever the deadline.
        return IsPremiumAccount() || (playerWealth != null && playerWealth.unlimitedLivesUntil > DateTime.UtcNow);
    }

    public static void AddUnlimitedLives(int minutes)
    {
        DateTime now = DateTime.UtcNow;
        // Extends from the later of now and the current end, so 10 minutes left plus 30 gives 40
        // from now.
        playerWealth.unlimitedLivesUntil = (playerWealth.unlimitedLivesUntil > now ? playerWealth.unlimitedLivesUntil : now).AddMinutes(minutes);
        Save();
    }

    public static bool IsLivesFull(bool countUnlimited)
    {
        return (countUnlimited && HasUnlimitedLives()) || Get(WealthType.LIVES) >= MaxLives;
    }

    static TimeSpan LifeRefillTime()
    {
        // One life per 30 minutes, or per 5 while fast refill is active.
        return TimeSpan.FromMinutes(Integration.FastRefillActive() ? 5 : 30);
    }

    public static int SecondsToFullLives()
    {
        // Start time plus one interval per missing life, minus now: 2 of 5 lives, 30-minute
        // interval, started 10 minutes ago gives 90 − 10 = 80 minutes, 4800 s.
        return IsLivesFull(false) ? 0 : (int)((playerWealth.livesRefillFrom + TimeSpan.FromTicks(LifeRefillTime().Ticks * (MaxLives - Get(WealthType.LIVES))) - DateTime.UtcNow).TotalSeconds);
    }

    public static void CheckAndGiveLives()
    {
        if (playerWealth == null)
        {
            return;
        }
        DateTime now = DateTime.UtcNow;
        if (IsLivesFull(false))
        {
            // While full, the start moves to this check, so the first lost life counts from the
            // last check that saw full lives.
            playerWealth.livesRefillFrom = now;
            return;
        }
        // Whole intervals elapsed: 65 minutes at 30 per life gives 2.
        long lives = (now - playerWealth.livesRefillFrom).Ticks / LifeRefillTime().Ticks;
        if (lives > 0)
        {
            // Advancing by whole intervals only keeps the leftover 5 minutes for the next life.
            playerWealth.livesRefillFrom += TimeSpan.FromTicks(LifeRefillTime().Ticks * lives);
            // Capped at the missing count: 4 lives and 2 intervals adds 1; the next check sees
            // full lives and resets the start.
            AddLocally(WealthType.LIVES, (int)Math.Min(lives, MaxLives - Get(WealthType.LIVES)), TransactionType.LivesRefill, now);
        }
    }

    public static void CheckCurrentIncome()
    {
        CheckAndGiveLives();
    }
}
