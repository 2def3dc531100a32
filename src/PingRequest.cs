/// <summary>
/// Request without fields, created fresh by GetPingRequest.
/// </summary>
public class PingRequest : AbstractRequest
{
    public static PingRequest GetPingRequest()
    {
        return new PingRequest();
    }
}
