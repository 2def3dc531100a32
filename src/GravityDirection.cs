/// <summary>
/// Gravity directions. None shares Down's value of zero, so the two cannot be told apart at run
/// time.
/// </summary>
public enum GravityDirection
{
    Down,
    Left,
    Up,
    Right,
    None = Down,
}
