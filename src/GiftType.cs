/// <summary>
/// Kinds of gift; Friends.SendGifts always sends LIFE.
/// </summary>
public enum GiftType
{
    LIFE,
    GIFT,
    UNLOCK,
}
