/*
 * Ruby economy settings: per-skin booster price and count tables, gold packs bought with rubies,
 * star exchange rates, and fixed key and level-unlock prices. The constructor copies the list-form
 * rates into dictionaries for lookup and rebuilds the static Boosters list from the default table.
 * Booster lookups choose a table from The.config.skin on every call, so a skin change takes effect
 * at once.
 */
using System.Collections.Generic;

/// <summary>
/// Immutable price and quantity for one booster offer.
/// </summary>
public class BoosterConfig
{
    public readonly int price;
    public readonly int count;

    public BoosterConfig(int price, int count)
    {
        this.price = price;
        this.count = count;
    }
}

public class RubySetup : RubySetupAbstract
{
    /// <summary>
    /// Default table; its keys also fill the shared Boosters list.
    /// </summary>
    private static readonly Dictionary<SpellKind, BoosterConfig> BoosterPriceAndCountDefault = new Dictionary<SpellKind, BoosterConfig>()
    {
        { SpellKind.AddMoves,   new BoosterConfig(15, 1) },
        { SpellKind.AddTime,    new BoosterConfig(15, 1) },
        { SpellKind.Shuffle,    new BoosterConfig(10, 1) },
        { SpellKind.Joker,      new BoosterConfig(15, 1) },
        { SpellKind.Mega,       new BoosterConfig(20, 1) },
        { SpellKind.Killer,     new BoosterConfig(25, 1) },
    };

    private static readonly Dictionary<SpellKind, BoosterConfig> BoosterPriceAndCountJuiceFruitPop = new Dictionary<SpellKind, BoosterConfig>()
    {
        { SpellKind.AddMoves,   new BoosterConfig(15, 1) },
        { SpellKind.AddTime,    new BoosterConfig(15, 1) },
        { SpellKind.Shuffle,    new BoosterConfig(10, 1) },
        { SpellKind.Joker,      new BoosterConfig(15, 1) },
        { SpellKind.Mega,       new BoosterConfig(20, 1) },
        { SpellKind.Killer,     new BoosterConfig(25, 1) },
    };

    private static readonly Dictionary<SpellKind, BoosterConfig> BoosterPriceAndCountJuiceFruitPopKorean = new Dictionary<SpellKind, BoosterConfig>()
    {
        { SpellKind.AddMoves,   new BoosterConfig(15, 1) },
        { SpellKind.AddTime,    new BoosterConfig(15, 1) },
        { SpellKind.Shuffle,    new BoosterConfig(10, 1) },
        { SpellKind.Joker,      new BoosterConfig(15, 1) },
        { SpellKind.Mega,       new BoosterConfig(20, 1) },
        { SpellKind.Killer,     new BoosterConfig(25, 1) },
    };

    /// <summary>
    /// Filled from goldExchangeRates in the constructor; a repeated Pack there would make
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<GoldPack, GoldPackConfig> GoldExchangeRatesDict;

    /// <summary>
    /// Ruby cost per pack; bigger packs give more gold per ruby, for example 25 rubies give 25000
    /// gold (1000 each) while 1000 rubies give 1250000 (1250 each).
    /// </summary>
    public List<GoldPackConfig> goldExchangeRates = new List<GoldPackConfig>()
    {
        new GoldPackConfig() {Pack = GoldPack.Pack25,   Gold = 25000,  Ruby = 25},
        new GoldPackConfig() {Pack = GoldPack.Pack50,   Gold = 52500,  Ruby = 50},
        new GoldPackConfig() {Pack = GoldPack.Pack100,  Gold = 110000, Ruby = 100},
        new GoldPackConfig() {Pack = GoldPack.Pack200,  Gold = 230000, Ruby = 200},
        new GoldPackConfig() {Pack = GoldPack.Pack500,  Gold = 600000, Ruby = 500},
        new GoldPackConfig() {Pack = GoldPack.Pack1000, Gold = 1250000, Ruby = 1000},
    };

    public static List<SpellKind> Boosters;

    /// <summary>
    /// Each pair maps a star amount to a value in StarsExchangeRatesDict; keys must be unique, and
    /// for example GetStarsExchangeRate(10) returns 50.
    /// </summary>
    public List<KeyValuePair<int, int>> starsExchangeRates = new List<KeyValuePair<int, int>>()
    {
        new KeyValuePair<int, int>(2, 10),
        new KeyValuePair<int, int>(5, 25),
        new KeyValuePair<int, int>(10, 50),
        new KeyValuePair<int, int>(20, 100),
        new KeyValuePair<int, int>(30, 150),
        new KeyValuePair<int, int>(100, 400)
    };

    public  Dictionary<int,int> StarsExchangeRatesDict = new Dictionary<int,int>();

    public RubySetup()
    {
        GoldExchangeRatesDict = new Dictionary<GoldPack, GoldPackConfig>();
        foreach (var goldPackConfig in goldExchangeRates)
        {
            GoldExchangeRatesDict.Add(goldPackConfig.Pack, goldPackConfig);
        }

        foreach (var kv in starsExchangeRates)
        {
            StarsExchangeRatesDict.Add(kv.Key, kv.Value);
        }

        // Reassigned on every construction, so a newer instance replaces a list that callers of
        // GetBoosters got earlier.
        Boosters = new List<SpellKind>();
        foreach (var kv in BoosterPriceAndCountDefault)
        {
            Boosters.Add(kv.Key);
        }
    }

    public override int GetBoosterPrice(SpellKind spellKind)
    {
        var boosterConfig = GetBoosterConfig();
        // A kind missing from the active table costs 0 instead of throwing.
        if (!boosterConfig.ContainsKey(spellKind))
            return 0;
        return boosterConfig[spellKind].price;
    }

    public override int GetBoosterCount(SpellKind spellKind)
    {
        var boosterConfig = GetBoosterConfig();
        if (!boosterConfig.ContainsKey(spellKind))
            return 0;
        return boosterConfig[spellKind].count;
    }

    private static Dictionary<SpellKind, BoosterConfig> GetBoosterConfig()
    {
        Dictionary<SpellKind, BoosterConfig> boosterConfig;
        // Skin names must match exactly and case-sensitively; two names share one table, and any
        // other name uses the default.
        switch (The.config.skin)
        {
            case "JuiceFuitPop":
                boosterConfig = BoosterPriceAndCountJuiceFruitPop;
                break;
            case "JuiceFuitPop2":
            case "JuiceFuitPopKorean":
                boosterConfig = BoosterPriceAndCountJuiceFruitPopKorean;
                break;
            default:
                boosterConfig = BoosterPriceAndCountDefault;
                break;
        }
        return boosterConfig;
    }

    public override List<GoldPackConfig> GoldExchangeRates
    {
        get { return goldExchangeRates; }
    }

    public override GoldPackConfig GetGoldExchangeRate(GoldPack pack)
    {
        // The indexer throws KeyNotFoundException for a pack that is not in goldExchangeRates.
        return GoldExchangeRatesDict[pack];
    }

    public override List<SpellKind> GetBoosters()
    {
        return Boosters;
    }

    public override List<KeyValuePair<int, int>> StarsExchangeRates
    {
        get { return starsExchangeRates; }
    }

    public override int GetStarsExchangeRate(int stars)
    {
        // Only the listed amounts 2, 5, 10, 20, 30 and 100 are accepted; any other value throws
        // KeyNotFoundException.
        return StarsExchangeRatesDict[stars];
    }

    /// <summary>
    /// Never offers a fast purchase; type is always None.
    /// </summary>
    public override bool UseFastPurchase(SpellKind spellKind, out PurchaseKind type)
    {
        type = PurchaseKind.None;
        return false;
    }

    public override int StartingRubies()
    {
        if (The.config.skin == "JuiceFuitPopKorean")
            return 0;
        return 0;
    }


    public override int KeyPrice
    {
        get { return 9; }
    }

    public override int LevelUnlockPrice
    {
        get { return 27; }
    }
}
