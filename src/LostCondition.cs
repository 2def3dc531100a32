/// <summary>
/// Reasons a level can be lost; LevelConfig builds localized texts as "Lost" plus the name.
/// </summary>
public enum LostCondition
{
    MovesOut,
    TimeOut,
    NoPossibleMoves,
    NoPossibleHarvest,
    ManualLost,
}
