/// <summary>
/// Shop sections a caller can focus on when opening the shop.
/// </summary>
public enum ShopFocusType
{
    Ruby,
    Gold,
    Life,
    Star,
    PremiumAccount,
    PremiumAccountSell,
    RemoveAds,
}
