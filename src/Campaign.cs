/// <summary>
/// Campaigns; None (0) means no campaign, and the numeric order is the campaign order.
/// </summary>
public enum Campaign
{
    None,
    FirstCampaign,
    SecondCampaign,
}
