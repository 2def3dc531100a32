/// <summary>
/// Offer data; Payments adds bonusPercent percent to rubies bought while an offer is active.
/// </summary>
public class OfferData
{
    public int bonusPercent;
}
