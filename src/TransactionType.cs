public enum TransactionType
{
    BonusIncome,
    Cheats,
    ConvertRubies,
    ConvertRubiesWithBonus,
    PurchaseStars,
    SpendLife,
}
