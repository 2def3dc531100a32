/*
 * Builds the current partner configuration. The constructor starts with Cheats, and each
 * SetPartner call replaces the whole config. Wealth is local only for Cheats. The price table is
 * the same for every partner: six ruby packs plus premium and no-ads, which give no rubies.
 */
using System.Collections.Generic;

public class PartnerSetup
{
    public PartnerConfig currentPartnerConfig;

    public PartnerSetup()
    {
        SetPartner(PartnerKind.Cheats);
    }

    public void SetPartner(PartnerKind partnerKind)
    {
        currentPartnerConfig = new PartnerConfig
        {
            localWealth = partnerKind == PartnerKind.Cheats,
            prices = new Dictionary<PurchaseKind, PurchaseConfig>
            {
                { PurchaseKind.Rubies1, Pack(1.99f, 25) },
                { PurchaseKind.Rubies2, Pack(3.99f, 50) },
                { PurchaseKind.Rubies3, Pack(7.99f, 100) },
                { PurchaseKind.Rubies4, Pack(14.99f, 200) },
                { PurchaseKind.Rubies5, Pack(34.99f, 500) },
                { PurchaseKind.Rubies6, Pack(69.99f, 1000) },
                { PurchaseKind.PremiumAccount, new PurchaseConfig { price = 4.99f, givesNoAds = true } },
                { PurchaseKind.NoAds, new PurchaseConfig { price = 2.99f, givesNoAds = true } },
            }
        };
    }

    /// <summary>
    /// Sets value and baseValue to the same ruby count; for example, the 3.99 pack gives 50.
    /// </summary>
    private static PurchaseConfig Pack(float price, int rubies)
    {
        return new PurchaseConfig { price = price, value = rubies, baseValue = rubies };
    }
}
