/*
 * Shows one day of a daily bonus calendar. SetConfig labels the button with the reward at index
 * day. The design methods set two marks: today shows only the today mark, past days only the taken
 * mark, and future days neither.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusButton : MonoBehaviour
{
    public int day;
    public UILabel rewardLabel;
    public GameObject todayMark;
    public GameObject takenMark;

    public void SetConfig(List<BonusResponse> config)
    {
        // A null list or a day past its end leaves the label unchanged.
        if (rewardLabel != null && config != null && day < config.Count)
        {
            rewardLabel.text = RewardHelper.GetRewardName(config[day], true);
        }
    }

    public void SetTodaysDesign()
    {
        SetDesign(true, false);
    }

    public void SetPastDesign()
    {
        SetDesign(false, true);
    }

    public void SetFutureDesign()
    {
        SetDesign(false, false);
    }

    void SetDesign(bool today, bool taken)
    {
        NGUITools.SetActiveSelf(todayMark, today);
        NGUITools.SetActiveSelf(takenMark, taken);
    }
}
