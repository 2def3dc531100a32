// Queries on an ItemKind used as extension methods.
public static class ItemKindExtensions
{
    /// <summary>
    /// Gives the same answer as CandyHelper.HasColor, written as itemKind.HasColor().
    /// </summary>
    public static bool HasColor(this ItemKind itemKind)
    {
        return CandyHelper.HasColor(itemKind);
    }
}
