/// <summary>
/// Four icon kinds: ruby, life, VIP and warning.
/// </summary>
public enum Icons
{
    Ruby,
    Life,
    VIP,
    Warning,
}
