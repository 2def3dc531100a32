/*
 * Abstract economy contract. Subclasses supply booster prices and counts, gold and star exchange
 * tables, the fast-purchase mapping, starting rubies, and the key and level-unlock prices. The
 * ruby-to-gold and star-to-ruby ratios default to 1000 and 5, and mission ruby rewards default to
 * 0; all of these can be overridden.
 */
using System.Collections.Generic;

public abstract class RubySetupAbstract
{
    public abstract int GetBoosterPrice(SpellKind spellKind);

    public abstract int GetBoosterCount(SpellKind spellKind);

    public abstract List<GoldPackConfig> GoldExchangeRates { get; }

    public abstract GoldPackConfig GetGoldExchangeRate(GoldPack pack);

    public abstract List<SpellKind> GetBoosters();

    public abstract List<KeyValuePair<int, int>> StarsExchangeRates { get; }

    public abstract int GetStarsExchangeRate(int stars);

    /// <summary>
    /// Returns whether the spell uses a fast purchase and, through the out parameter, which
    /// PurchaseKind applies.
    /// </summary>
    public abstract bool UseFastPurchase(SpellKind spellKind, out PurchaseKind type);

    public abstract int StartingRubies();

    public abstract int KeyPrice { get; }

    public abstract int LevelUnlockPrice { get; }

    public virtual int RubiesToGoldRatio
    {
        get { return 1000; }
    }

    public virtual int StarToRubyRatio
    {
        get { return 5; }
    }

    public virtual int GetRubyRewardForMissionEveryWin(Campaign campaign, int index)
    {
        return 0;
    }

    public virtual int GetRubyRewardForMissionOnce(Campaign campaign, int index)
    {
        return 0;
    }
}
