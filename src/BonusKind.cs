/// <summary>
/// Bonus kinds; DailyBonus is the only value.
/// </summary>
public enum BonusKind
{
    DailyBonus,
}
