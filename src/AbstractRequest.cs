/// <summary>
/// Empty base type for request objects such as AuthRequest.
/// </summary>
public abstract class AbstractRequest
{
}
