/// <summary>
/// Update kinds: a complete update or a patch.
/// </summary>
public enum UpdateKind
{
    Complete,
    Patch,
}
