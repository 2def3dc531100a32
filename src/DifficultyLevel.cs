/// <summary>
/// Level difficulty grades, with None for no grade set.
/// </summary>
public enum DifficultyLevel
{
    None,
    Easy,
    Normal,
    Hard,
}
