/// <summary>
/// Enumeration with a single member, None.
/// </summary>
public enum Race
{
    None,
}
