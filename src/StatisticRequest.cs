/// <summary>
/// Request carrying a statistic kind name and an arbitrary data object.
/// </summary>
public class StatisticRequest : AbstractRequest
{
    public string kind;
    public object data;
}
