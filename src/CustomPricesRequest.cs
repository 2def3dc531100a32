/// <summary>
/// A request that carries a game id, built through the CreateRequest factory.
/// </summary>
public class CustomPricesRequest : AbstractRequest
{
    public string gameId;

    public static CustomPricesRequest CreateRequest(string gameId)
    {
        return new CustomPricesRequest { gameId = gameId };
    }
}
