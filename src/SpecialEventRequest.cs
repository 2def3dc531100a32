/// <summary>
/// Request carrying a game id, built by CreateRequest.
/// </summary>
public class SpecialEventRequest : AbstractRequest
{
    public string gameId;

    public static SpecialEventRequest CreateRequest(string gameId)
    {
        return new SpecialEventRequest { gameId = gameId };
    }
}
