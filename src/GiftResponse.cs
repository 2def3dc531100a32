/// <summary>
/// One incoming gift or gift request from another player, with a readable form for logs.
/// </summary>
public class GiftResponse
{
    public string id;
    public string from;
    public string fromName;
    public GiftType giftType;
    public bool request;

    public override string ToString()
    {
        return (request ? "request " : "gift ") + giftType + " " + id + " from " + fromName;
    }
}
