/// <summary>
/// An empty request body for fetching the friend list.
/// </summary>
public class GetFriendsRequest : AbstractRequest
{
}
