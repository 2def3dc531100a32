/// <summary>
/// A request with no fields of its own, created by a static factory method.
/// </summary>
public class GetStarsRequest : AbstractRequest
{
    public static GetStarsRequest GetGetStarsRequest()
    {
        return new GetStarsRequest();
    }
}
