/// <summary>
/// Request carrying a data string; the factory returns null when not authorized, so callers must
/// check for null.
/// </summary>
public class UpdateDataRequest : AbstractRequest
{
    public string data;
    public bool blockNotifications;

    public static UpdateDataRequest GetUpdateDataRequest(string data)
    {
        if (!Auth.IsAuthorized())
        {
            return null;
        }
        return new UpdateDataRequest { data = data };
    }
}
