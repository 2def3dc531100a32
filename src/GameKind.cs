/// <summary>
/// Kinds of game session; None is the zero default.
/// </summary>
public enum GameKind
{
    None,
    Campaign,
    Editor,
    Platformer,
}
