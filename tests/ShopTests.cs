/*
 * Integration tests of the wallet, payments, rewards and shop popups. The first three drive a
 * hosted run of the game with a command script and a seeded prefs.json, then search the screen
 * text it returns. The rest call Wealth, Payments, Integration, RewardHelper and PopupManager
 * directly, after Fresh gives each test a new prefs directory, a default progress and a set ruby
 * balance. Tests that change static hooks such as the ruby listener, AppStore.testPay or the sale
 * config restore them in finally blocks so later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests
{
    /// <summary>
    /// Semicolon-separated script that clicks through the menu into a level, waiting between
    /// clicks.
    /// </summary>
    const string ToTheLevel = "wait 1;click playButton;wait 3;click PlayButton;wait 3;click MissionPopup(Clone)/PlayButton;wait 1;";

    /// <summary>
    /// Each hosted run gets a new prefs directory whose prefs.json holds the given JSON, so runs
    /// start from a known save and share none.
    /// </summary>
    static string Play(string prefs, string commands)
    {
        string dir = HostRun.NewPrefsDir();
        File.WriteAllText(Path.Combine(dir, "prefs.json"), prefs);
        return HostRun.Play(commands, dir);
    }

    [Fact]
    public void WithCheatRubiesABoosterBoughtInALevelIsCastAndCostsItsPrice()
    {
        // The Cheats flag lets F8 grant 1000 rubies; buying the add-moves booster logs a 15-ruby
        // conversion (1000 - 15 = 985) and moves reach 30.
        string screen = Play("{\"Cheats\":1}", ToTheLevel + "key F8;click BoosterAddMoves;wait 1;click priceButton;wait 1;show");
        Assert.Contains("Wealth Cheats RUBIES 1000: 1000", screen);
        Assert.Contains("Wealth ConvertRubies RUBIES -15: 985", screen);
        Assert.Contains("label GameGui/movesLabel: 30", screen);
    }

    [Fact]
    public void WithoutRubiesBuyOpensTheShopWhosePacksShowPricesAndStayUnpaid()
    {
        // With no rubies, buying the booster opens the ruby shop instead; clicking a pack only
        // logs it as unpaid, so no wealth changes and moves stay at 20.
        string screen = Play("{}", ToTheLevel + "click BoosterAddMoves;wait 1;click priceButton;wait 1;show;click Rubies1;wait 1;show");
        Assert.Contains("popup BuyScreenNew", screen);
        Assert.Contains("grid/Rubies1/rubies: 25 [ruby]", screen);
        Assert.Contains("grid/Rubies1/price: 1.99", screen);
        Assert.Contains("grid/Rubies6/price: 69.99", screen);
        Assert.Contains("Purchase Rubies1 not paid", screen);
        Assert.DoesNotContain("Wealth Purchase", screen);
        Assert.DoesNotContain("Wealth ConvertRubies", screen);
        Assert.Contains("label GameGui/movesLabel: 20", screen);
    }

    [Fact]
    public void WithoutLivesPlayOpensTheLivesShop()
    {
        // The wealth record is serialized first and stored in prefs as a string field, with zero
        // lives and a refill starting now.
        string wealth = JsonConvert.SerializeObject(new { rubies = 0, lives = 0, livesRefillFrom = DateTime.UtcNow });
        string screen = Play(JsonConvert.SerializeObject(new { wealth }), "wait 1;click playButton;wait 3;click PlayButton;wait 1;show;click buyButton;wait 1");
        Assert.Contains("popup LifeAndPremiumPopup", screen);
        Assert.Contains("Purchase PremiumAccount not paid", screen);
        // Without lives the level scene 2 never loads, and the popup's buy button attempts the
        // premium purchase, which stays unpaid.
        Assert.DoesNotContain("scene 2", screen);
    }

    static void Fresh(int rubies)
    {
        // The prefs directory is set before Wealth.Init so the wallet starts from a new save; the
        // rubies then arrive as a cheat transaction.
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", HostRun.NewPrefsDir());
        The.progress = Progress.CreateDefaultSave();
        Wealth.Init();
        Wealth.Add(WealthType.RUBIES, rubies, TransactionType.Cheats);
    }

    [Fact]
    public void ConsumeTakesOnlyWhatThereIsAndChangesReachTheRubyListenersAndTheSave()
    {
        Fresh(0);
        int changes = 0;
        // The ruby listener is a static hook, so the test keeps the old one, counts calls through
        // its own, and restores it in finally.
        Action listeners = IntegrationCallbacks.OnRubiesChanged;
        IntegrationCallbacks.OnRubiesChanged = () => changes++;
        try
        {
            // Consuming more than the balance returns false and fires no listener; only the add
            // and the successful consume count, giving 2.
            Assert.False(Wealth.Consume(WealthType.RUBIES, 1, TransactionType.ConvertRubies));
            Wealth.Add(WealthType.RUBIES, 20, TransactionType.BonusIncome);
            Assert.True(Wealth.Consume(WealthType.RUBIES, 20, TransactionType.ConvertRubies));
            Assert.Equal(2, changes);
            // After re-initializing, the balance reads 0, so the consumed rubies were saved.
            Wealth.Init();
            Assert.Equal(0, Wealth.Get(WealthType.RUBIES));
        }
        finally
        {
            IntegrationCallbacks.OnRubiesChanged = listeners;
        }
    }

    [Fact]
    public void ThePackThatTheStorePaysGivesItsRubiesPremiumOrNoAdsAndASaleAddsItsBonus()
    {
        Fresh(0);
        Payments.CreatePaymentService(new GameObject("payments"));
        // Before test payments are enabled, buying rubies or premium changes nothing.
        Payments.Purchase(PurchaseKind.Rubies3);
        Payments.Purchase(PurchaseKind.PremiumAccount);
        Assert.Equal(0, Wealth.Get(WealthType.RUBIES));
        Assert.False(Wealth.IsPremiumAccount());
        // With testPay on, Rubies3 grants 100 rubies, NoAds sets only the no-ads flag, and
        // PremiumAccount brings premium together with unlimited lives.
        AppStore.testPay = true;
        try
        {
            Payments.Purchase(PurchaseKind.Rubies3);
            Assert.Equal(100, Wealth.Get(WealthType.RUBIES));
            Payments.Purchase(PurchaseKind.NoAds);
            Assert.True(Wealth.IsNoAdsAccount());
            Assert.False(Wealth.IsPremiumAccount());
            Assert.False(Wealth.HasUnlimitedLives());
            Payments.Purchase(PurchaseKind.PremiumAccount);
            Assert.True(Wealth.IsPremiumAccount());
            Assert.True(Wealth.HasUnlimitedLives());
            // A sale with a 50 percent bonus running for the next 60000 ms makes Rubies1, listed
            // at 25 rubies, give 25 + 12 = 37, the half ruby dropped.
            SpecialSaleManager.SetConfig(new SaleEvent { bonusPercent = 50, startTo = Utils.UnixTimeMillis() + 60000 });
            Payments.Purchase(PurchaseKind.Rubies1);
            Assert.Equal(100 + 37, Wealth.Get(WealthType.RUBIES));
        }
        finally
        {
            // Payment and sale settings are static, so they are reset even when an assertion
            // fails.
            AppStore.testPay = false;
            SpecialSaleManager.SetConfig(null);
        }
    }

    [Fact]
    public void ConversionsSpendTheirExchangeRateOnlyWhenTheRubiesAreThere()
    {
        // From 100 rubies, the 50 gold pack yields 52500 gold and the stars-with-bonus conversion
        // leaves 25 rubies; the next star and ruby conversions bring bonus stars to 7 and gold up
        // by 15000.
        Fresh(100);
        Assert.True(Integration.ConvertRubiesToGold(GoldPack.Pack50));
        Assert.Equal(52500, The.progress.GetCurrentGold());
        Assert.True(Integration.ConvertRubiestoStarsWithBonus(5));
        Assert.Equal(25, Wealth.Get(WealthType.RUBIES));
        Assert.True(Integration.ConvertRubiesToStars(10));
        Assert.Equal(5 + 2, The.progress.bonusStars);
        Assert.True(Integration.ConvertRubies(15));
        Assert.Equal(52500 + 15000, The.progress.GetCurrentGold());
        // A zero amount fails, and so does each further conversion, leaving gold and stars as they
        // were.
        Assert.False(Integration.ConvertRubies(0));
        Assert.False(Integration.ConvertRubiesToGold(GoldPack.Pack25));
        Assert.False(Integration.ConvertRubiesToStars(5));
        Assert.Equal(52500 + 15000, The.progress.GetCurrentGold());
        Assert.Equal(7, The.progress.bonusStars);
    }

    [Fact]
    public void EachRewardGoesWhereItBelongs()
    {
        Fresh(0);
        // Two lives are spent first; the checks below expect lives back at MaxLives after the life
        // and unlimited-lives rewards.
        Wealth.Consume(WealthType.LIVES, 2, TransactionType.SpendLife);
        RewardHelper.Process(new BonusResponse { rewardType = RewardType.RUBIES, amount = 5 });
        RewardHelper.Process(new Reward { rewardType = RewardType.LIFE, amount = 1 }, 2);
        RewardHelper.Process(RewardType.GOLD, 300, SpellKind.None, ArtifactKind.None, 0);
        RewardHelper.Process(RewardType.STARS, 3, SpellKind.None, ArtifactKind.None, 0);
        // The booster reward stocks 2 Mega boosters.
        RewardHelper.Process(new Reward { rewardType = RewardType.BOOSTER, amount = 2, spellKind = SpellKind.Mega }, 1);
        // Item rewards with last arguments 2 and 3 add up to an artifact count of 5 for
        // ArtifactKind.None.
        RewardHelper.Process(RewardType.ITEM, 1, SpellKind.None, ArtifactKind.None, 2);
        RewardHelper.Process(RewardType.ITEM, 1, SpellKind.None, ArtifactKind.None, 3);
        // Unlimited lives begin only once their reward is processed.
        Assert.False(Wealth.HasUnlimitedLives());
        RewardHelper.Process(RewardType.UNLIMITED_LIVES, 30, SpellKind.None, ArtifactKind.None, 0);
        Assert.Equal(5, Wealth.Get(WealthType.RUBIES));
        Assert.Equal(Wealth.MaxLives, Wealth.Get(WealthType.LIVES));
        Assert.Equal(300, The.progress.GetCurrentGold());
        Assert.Equal(3, The.progress.bonusStars);
        Assert.Equal(2, GlobalLogic.GetBoosterCount(SpellKind.Mega));
        Assert.Equal(5, The.progress.Artifacts.Find(a => a.kind == ArtifactKind.None).count);
        Assert.True(Wealth.HasUnlimitedLives());
        // The unlimited-lives reward shares the life icon.
        Assert.Equal("5 rubies", RewardHelper.GetRewardName(new BonusResponse { rewardType = RewardType.RUBIES, amount = 5 }, true));
        Assert.Equal("[life]", RewardHelper.GetFontIcon(RewardType.UNLIMITED_LIVES));
    }

    /// <summary>
    /// Opens the shop for a focus and returns the class name of the popup shown, or null if none;
    /// the popup is closed and a frame run before the next call.
    /// </summary>
    static string OpenShop(ShopFocusType focus, Action onClose = null)
    {
        PopupManager.OpenShop(focus, onClose);
        IngamePopupGeneral popup = Object.FindObjectOfType(typeof(IngamePopupGeneral)) as IngamePopupGeneral;
        if (popup == null)
        {
            return null;
        }
        popup.Close();
        Engine.RunFrame();
        return popup.GetType().Name;
    }

    [Fact]
    public void EveryShopFocusOpensItsPopupWhoseCloseCallsBackAndTheRubyShopShowsItsListedPacks()
    {
        Fresh(0);
        // Scene registration persists across tests, so it runs once; scene 1 is then loaded and a
        // frame passes before popups open.
        if (!Engine.Scenes.ContainsKey(1))
        {
            Scenes.Register(typeof(Wealth).Assembly);
        }
        Application.LoadLevel(1);
        Engine.RunFrame();
        Payments.CreatePaymentService(new GameObject("payments"));
        Assert.Equal("BuyScreenNew", OpenShop(ShopFocusType.Ruby));
        BuyScreenNew shop = (BuyScreenNew)PopupManager.GetPopup(typeof(BuyScreenNew));
        // The shop popup is reused, so restricting its indexes to 2 and 4 shows only Rubies2 and
        // Rubies4; the list is reset to null before the other checks.
        shop.availableIndexes = new List<int> { 2, 4 };
        PopupManager.OpenShop(ShopFocusType.Ruby);
        Assert.Equal("Rubies2 Rubies4", string.Join(" ", Object.FindObjectsOfType<BuyScreenButton>().Select(b => b.name)));
        ((BuyScreenNew)Object.FindObjectOfType(typeof(BuyScreenNew))).Close();
        shop.availableIndexes = null;
        Engine.RunFrame();
        Assert.Equal("BuyGoldBigScreenNew", OpenShop(ShopFocusType.Gold));
        // With full lives, Life opens the small item popup, while premium, premium-sell and
        // remove-ads all open the premium popup.
        Assert.Equal("SmallItemPopup", OpenShop(ShopFocusType.Life));
        Assert.Equal("PremiumPopup", OpenShop(ShopFocusType.PremiumAccount));
        Assert.Equal("PremiumPopup", OpenShop(ShopFocusType.PremiumAccountSell));
        int closed = 0;
        Assert.Equal("PremiumPopup", OpenShop(ShopFocusType.RemoveAds, () => closed++));
        // Once a life is spent, Life and PremiumAccount open the combined lives and premium popup;
        // both close callbacks ran once, so closed is 2.
        Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
        Assert.Equal("LifeAndPremiumPopup", OpenShop(ShopFocusType.Life));
        Assert.Equal("LifeAndPremiumPopup", OpenShop(ShopFocusType.PremiumAccount, () => closed++));
        Assert.Equal(2, closed);
        // After AddPurchase(false, true), RemoveAds opens nothing and premium-sell shows the VIP
        // popup; after AddPurchase(true, true), Life opens the small item popup and premium-sell
        // opens nothing.
        Wealth.AddPurchase(false, true);
        Assert.Null(OpenShop(ShopFocusType.RemoveAds));
        Assert.Equal("VipPopup", OpenShop(ShopFocusType.PremiumAccountSell));
        Wealth.AddPurchase(true, true);
        Assert.Equal("SmallItemPopup", OpenShop(ShopFocusType.Life));
        Assert.Null(OpenShop(ShopFocusType.PremiumAccountSell));
    }
}
