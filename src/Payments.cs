/*
 * Static front for the payment service held on The. CreatePaymentService adds the default service
 * component to the given object, and Init and Purchase forward to that service, so creation comes
 * first. OnPurchaseResult grants a paid purchase: it records the premium and no-ads flags, then
 * adds the configured rubies plus any active offer bonus. The getters read the current partner's
 * price table and give zero for kinds the table does not hold.
 */
using UnityEngine;

public static class Payments
{
    public static void CreatePaymentService(GameObject owner)
    {
        The.paymentService = owner.AddComponent<DefaultPaymentService>();
    }

    public static void InitPaymentService()
    {
        The.paymentService.Init(string.Empty);
    }

    public static bool PaymentServiceExists()
    {
        return The.paymentService != null;
    }

    public static void Purchase(PurchaseKind purchaseKind)
    {
        Debug.Log("Purchase " + purchaseKind + " for " + GetItemPriceFloat(purchaseKind));
        The.paymentService.Purchase(purchaseKind);
    }

    public static void OnPurchaseResult(PurchaseKind purchaseKind, bool paid)
    {
        Debug.Log("Purchase " + purchaseKind + (paid ? " paid" : " not paid"));
        if (!paid)
        {
            // An unpaid result grants nothing.
            return;
        }
        PurchaseConfig config = GetConfig(purchaseKind);
        // The premium flag is true only for PremiumAccount; the no-ads flag comes from the config.
        Wealth.AddPurchase(purchaseKind == PurchaseKind.PremiumAccount, config.givesNoAds);
        int rubies = config.value;
        OfferData offer = SpecialSaleManager.ActiveOffer();
        if (offer != null)
        {
            // Integer math truncates. For example, 50 rubies with a 20% offer give 60, and 25
            // rubies with 30% give 25 + 750 / 100 = 32.
            rubies += rubies * offer.bonusPercent / 100;
        }
        // Premium and no-ads have a value of 0 and add no rubies.
        if (rubies > 0)
        {
            Wealth.Add(WealthType.RUBIES, rubies, TransactionType.Purchase);
        }
    }

    private static PurchaseConfig GetConfig(PurchaseKind purchaseKind)
    {
        PurchaseConfig config;
        // TryGetValue leaves config null for a kind the table lacks.
        The.partnerSetup.currentPartnerConfig.prices.TryGetValue(purchaseKind, out config);
        return config;
    }

    public static int GetItemValue(PurchaseKind purchaseKind)
    {
        PurchaseConfig config = GetConfig(purchaseKind);
        return config != null ? config.value : 0;
    }

    public static int GetItemBaseValue(PurchaseKind purchaseKind)
    {
        PurchaseConfig config = GetConfig(purchaseKind);
        return config != null ? config.baseValue : 0;
    }

    public static float GetItemPriceFloat(PurchaseKind purchaseKind)
    {
        PurchaseConfig config = GetConfig(purchaseKind);
        return config != null ? config.price : 0f;
    }
}
