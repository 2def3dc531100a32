/// <summary>
/// Booster kinds, with None standing for no booster.
/// </summary>
public enum SpellKind
{
    None,
    Shuffle,
    BestHint,
    Killer,
    Mega,
    Joker,
    AddMoves,
    AddTime,
    TimeFreeze,
}
