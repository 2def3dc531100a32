/// <summary>
/// Board cell kinds: Normal, Jelly1 to Jelly4, and MovingJelly.
/// </summary>
public enum CellKind
{
    Normal,
    Jelly1,
    Jelly2,
    Jelly3,
    Jelly4,
    MovingJelly,
}
