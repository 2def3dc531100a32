/// <summary>
/// Stores the sale event given to SetConfig. ActiveOffer returns its bonus percent while the event
/// is active, and null otherwise.
/// </summary>
public static class SpecialSaleManager
{
    private static SaleEvent config;

    public static void SetConfig(SaleEvent saleEvent)
    {
        config = saleEvent;
    }

    public static OfferData ActiveOffer()
    {
        return config != null && config.Active() ? new OfferData { bonusPercent = config.bonusPercent } : null;
    }
}
