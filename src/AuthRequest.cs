/// <summary>
/// Auth request carrying the player uid and network name; Auth.SetAuthorized later stores that
/// network.
/// </summary>
public class AuthRequest : AbstractRequest
{
    public string uid;
    public string network;

    public AuthRequest(string uid, string network)
    {
        this.uid = uid;
        this.network = network;
    }
}
