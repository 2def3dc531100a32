/// <summary>
/// Points at which a video ad may be shown, such as before losing.
/// </summary>
public enum VideoAdsPlace
{
    WorldMapAndShop,
    BeforeLose,
    WinLevelAuto,
    LoseLevelAuto,
}
