public enum GravityDirection
{
    None,
    Down,
    Left,
    Up,
    Right,
}
