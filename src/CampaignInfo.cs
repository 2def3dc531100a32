/*
 * Serializable per-campaign record holding lastLevel, a level index within that campaign.
 */
using System;

[Serializable]
public class CampaignInfo
{
    public int lastLevel;
}
