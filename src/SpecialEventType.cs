/// <summary>
/// Special event kinds, from fast refills to video ads.
/// </summary>
public enum SpecialEventType
{
    FAST_REFILL,
    ITEM_BONUS,
    SALE_POPUP,
    VIDEO_AD,
}
