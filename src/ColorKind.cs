/// <summary>
/// Candy colours; Random asks for a colour to be drawn.
/// </summary>
public enum ColorKind
{
    Random,
    Green0,
    Blue1,
    Red2,
    Yellow3,
    Purple4,
    Orange5,
}
