/// <summary>
/// Difficulty category of a level; Normal is its only value and the default of a new
/// LevelParameters.
/// </summary>
public enum LevelDifficultyCategory
{
    Normal,
}
