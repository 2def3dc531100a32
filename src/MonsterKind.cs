/// <summary>
/// Kind of monster; None is its only value.
/// </summary>
public enum MonsterKind
{
    None,
}
