/// <summary>
/// Actions after a level; None is the only defined value.
/// </summary>
public enum ActionAfterLevelKind
{
    None,
}
