/// <summary>
/// Background choices; each value's number is an index into BackgroundSettings.backgrounds.
/// </summary>
public enum BackgroundKind
{
    Default,
}
