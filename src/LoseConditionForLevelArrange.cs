/// <summary>
/// How a level can be lost: no limit, a move limit or a time limit.
/// </summary>
public enum LoseConditionForLevelArrange
{
    None,
    MoveLimit,
    TimeLimit,
}
