/*
 * Finds neighbouring campaigns and races. Next and previous skip campaigns without levels in
 * The.campaigns and return None when there is none.
 */
using System;

public class CampaignSetup
{
    public Campaign GetNextCampaign(Campaign campaign)
    {
        foreach (Campaign c in Enum.GetValues(typeof(Campaign)))
        {
            if (c > campaign && The.campaigns.GetLevelCount(c) > 0)
            {
                return c;
            }
        }
        return Campaign.None;
    }

    public Campaign GetPrevCampaign(Campaign campaign)
    {
        Campaign result = Campaign.None;
        foreach (Campaign c in Enum.GetValues(typeof(Campaign)))
        {
            if (c != Campaign.None && c < campaign && The.campaigns.GetLevelCount(c) > 0)
            {
                result = c;
            }
        }
        return result;
    }

    public Race GetRace(Campaign campaign)
    {
        // Races cycle by campaign number: with three allowed races, campaigns 1 and 4 both take
        // index 0. An empty list gives Race.None.
        return The.setup.AllowedRaces.Count > 0 ? The.setup.AllowedRaces[((int)campaign - 1) % The.setup.AllowedRaces.Count] : Race.None;
    }
}
