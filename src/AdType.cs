/// <summary>
/// Identifiers for the ad networks and ad formats the game distinguishes.
/// </summary>
public enum AdType
{
    UnityAds,
    AdMobAds,
    AdMobInterstitial,
    AdMobMediationInterstitial,
    FacebookInterstitial,
    ZenmerexHouseAds,
}
