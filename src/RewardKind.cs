public enum RewardKind
{
    Ruby,
    Life,
    Booster,
}
