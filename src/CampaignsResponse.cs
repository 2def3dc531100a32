/*
 * Server reply mapping campaigns to their CampaignInfo records.
 */
using System.Collections.Generic;

public class CampaignsResponse
{
    public Dictionary<Campaign, CampaignInfo> levels;
}
