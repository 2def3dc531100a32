/*
 * Recolors sprites by campaign: SyncAllColorsCampaigns finds every CampaignColor in the scene and
 * gives its target the color for the campaign.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignColor : MonoBehaviour
{
    public UISprite target;
    public List<Color> colors = new List<Color>();

    public static void SyncAllColorsCampaigns(Campaign campaign)
    {
        foreach (CampaignColor campaignColor in FindObjectsOfType<CampaignColor>())
        {
            // Campaign numbers start at 1, so FirstCampaign takes colors[0]. None gives -1 and is
            // skipped, as is any index past the list.
            int index = (int)campaign - 1;
            if (campaignColor.target != null && index >= 0 && index < campaignColor.colors.Count)
            {
                campaignColor.target.color = campaignColor.colors[index];
            }
        }
    }
}
