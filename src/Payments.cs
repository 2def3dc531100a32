using System;
using UnityEngine;

public static class Payments
{
    public static void CreatePaymentService(GameObject owner)
    {
        throw new NotImplementedException("shop");
    }

    public static void InitPaymentService()
    {
        throw new NotImplementedException("shop");
    }

    public static bool PaymentServiceExists()
    {
        return The.paymentService != null;
    }

    public static void Purchase(PurchaseKind purchaseKind)
    {
        throw new NotImplementedException("shop");
    }

    private static PurchaseConfig GetConfig(PurchaseKind purchaseKind)
    {
        PurchaseConfig config;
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
