/// <summary>
/// Kind of level; Normal is its only value.
/// </summary>
public enum LevelType
{
    Normal,
}
