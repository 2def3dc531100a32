// A chocolate source that cannot be destroyed; it spreads chocolate like chocolate does.
public class ChocolateGenerator : Chocolate
{
    /// <summary>
    /// Empty, so generators never join Chocolate.Instances.
    /// </summary>
    protected override void Init()
    {
    }

    /// <summary>
    /// Hits and burns leave it in place.
    /// </summary>
    public override void OnNeighbourKilled(int comboId)
    {
    }
}
