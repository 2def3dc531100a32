/// <summary>
/// Sends one statistics hit per video reward, naming the booster for booster rewards, else the
/// reward type.
/// </summary>
public static class VideoAdRewardStat
{
    public static void Report(VideoAdsPlace place, RewardType rewardType, int amount, string rewardName)
    {
        StatisticCollector.SendEventHit("VideoAdReward", place.ToString(), rewardType == RewardType.BOOSTER ? rewardName : rewardType.ToString(), amount);
    }
}
