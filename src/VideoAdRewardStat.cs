using System;

public static class VideoAdRewardStat
{
    public static void Report(VideoAdsPlace place, RewardType rewardType, int amount, string rewardName)
    {
        throw new NotImplementedException("ads");
    }
}
