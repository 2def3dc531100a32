/// <summary>
/// Friend sync request naming the network, made by CreateSyncFriendsRequest.
/// </summary>
public class SyncFriendsRequest : AbstractRequest
{
    public string network;

    public static SyncFriendsRequest CreateSyncFriendsRequest(string network)
    {
        return new SyncFriendsRequest { network = network };
    }
}
