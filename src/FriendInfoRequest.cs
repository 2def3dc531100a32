/// <summary>
/// The request body naming, by uid, the friend whose details are wanted.
/// </summary>
public class FriendInfoRequest : AbstractRequest
{
    public string uid;
}
