/*
 * Serializable holder of the mediation ad unit and app identifiers for rewarded ads; plain strings
 * with no logic.
 */
using System;

[Serializable]
public class AdmobMediationConfig
{
    public string admobRewardedAdsId;
    public string VungleAppId;
    public string AdColonyAppId;
    public string AdColonyZoneId;
    public string ChartboostAppId;
    public string ChartboostSecret;
    public string applovinId;
}
