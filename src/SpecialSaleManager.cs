using System;

public static class SpecialSaleManager
{
    private static SaleEvent config;

    public static void SetConfig(SaleEvent saleEvent)
    {
        config = saleEvent;
    }

    public static OfferData ActiveOffer()
    {
        throw new NotImplementedException("shop");
    }
}
