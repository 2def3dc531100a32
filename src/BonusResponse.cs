/*
 * One bonus entry from the server, with its reward type, amount and day. config nests further
 * entries of the same shape, and ToString gives a one-line summary for logs.
 */
using System.Collections.Generic;

public class BonusResponse
{
    public string id;
    public RewardType rewardType;
    public int amount;
    public int day;
    public List<BonusResponse> config;

    public override string ToString()
    {
        return string.Format("Bonus {0} day {1}: {2} x{3}", id, day, rewardType, amount);
    }
}
