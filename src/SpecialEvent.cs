/// <summary>
/// Timed event whose window is in Unix milliseconds: it is active from startFrom until just before
/// startTo, and a startTo of 0 means it has no end and never expires.
/// </summary>
public class SpecialEvent
{
    public int id;
    public SpecialEventType eventType;
    public long startFrom;
    public long startTo;
    public string place;

    public bool Active()
    {
        long now = Utils.UnixTimeMillis();
        return startFrom <= now && (startTo == 0 || now < startTo);
    }

    public bool Expired()
    {
        return startTo != 0 && startTo <= Utils.UnixTimeMillis();
    }
}
