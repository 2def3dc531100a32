/// <summary>
/// Reward kinds, each handled by its own branch in RewardHelper.Process.
/// </summary>
public enum RewardType
{
    RUBIES,
    GOLD,
    LIFE,
    UNLIMITED_LIVES,
    STARS,
    BOOSTER,
    ITEM,
}
