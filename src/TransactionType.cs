/// <summary>
/// Kinds of wealth transactions, from bonus income to lives refills.
/// </summary>
public enum TransactionType
{
    BonusIncome,
    Cheats,
    ConvertRubies,
    ConvertRubiesWithBonus,
    PurchaseStars,
    Purchase,
    SpendLife,
    LivesRefill,
}
