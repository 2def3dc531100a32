/// <summary>
/// The sides of a grid a gate can sit on; Down is the zero default.
/// </summary>
public enum GateSide
{
    Down,
    Left,
    Up,
    Right,
}
