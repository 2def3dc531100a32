using System;

public static class Wealth
{
    public static PlayerWealth playerWealth;

    public static void Init()
    {
        throw new NotImplementedException("shop");
    }

    public static void OnAuthorized()
    {
        throw new NotImplementedException("shop");
    }

    public static int Get(WealthType wealthType)
    {
        if (playerWealth == null)
        {
            return 0;
        }
        return wealthType == WealthType.RUBIES ? playerWealth.rubies : playerWealth.lives;
    }

    public static void Add(WealthType wealthType, int amount, TransactionType transactionType)
    {
        AddLocally(wealthType, amount, transactionType, DateTime.UtcNow);
    }

    public static void AddLocally(WealthType wealthType, int amount, TransactionType transactionType, DateTime time)
    {
        throw new NotImplementedException("shop");
    }

    public static bool Consume(WealthType wealthType, int amount, TransactionType transactionType)
    {
        throw new NotImplementedException("shop");
    }

    public static bool IsPremiumAccount()
    {
        throw new NotImplementedException("shop");
    }

    public static bool IsNoAdsAccount()
    {
        throw new NotImplementedException("shop");
    }

    public static bool HasUnlimitedLives()
    {
        throw new NotImplementedException("map");
    }

    public static bool IsLivesFull(bool countUnlimited)
    {
        throw new NotImplementedException("map");
    }

    public static void CheckAndGiveLives()
    {
        throw new NotImplementedException("map");
    }

    public static void CheckCurrentIncome()
    {
        throw new NotImplementedException("map");
    }
}
