/// <summary>
/// Special event data for a video ad: its reward, cooldown, ad type, show limits and show count.
/// </summary>
public class VideoAdEvent : SpecialEvent
{
    public RewardType rewardType;
    public string rewardName;
    public int rewardAmount;
    public int cooldownSeconds;
    public AdType adType;
    public string data;
    public int limitPerDay;
    public int limitAtOnce;
    public int showPeriod;
    public int timesShown;
}
