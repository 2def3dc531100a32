/// <summary>
/// Ways a map can scroll, listed by name.
/// </summary>
public enum MapScrollType
{
    None,
    Horizontal,
    Vertical,
    Both,
    BothVertical,
    Fill,
}
