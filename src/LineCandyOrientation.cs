/// <summary>
/// Direction of a line candy: horizontal or vertical.
/// </summary>
public enum LineCandyOrientation
{
    Horizontal,
    Vertical,
}
