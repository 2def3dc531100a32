/*
 * Sharing helpers that require a partner login. AutoShare also requires the AutoShare pref to be
 * 1. ShareBonus builds a ShareObject with the reward name, a one-based day and an image path under
 * the server's share folder, logs it, and sends a Share statistics event marked Auto or Manual.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Share
{
    public static bool AutoShare()
    {
        return CanShare() && PlayerPrefs.GetInt("AutoShare", 0) == 1;
    }

    public static bool CanShare()
    {
        return Auth.HasLogedInWithPartner();
    }

    public static void ShareBonus(BonusResponse bonus, bool automatic)
    {
        if (!CanShare())
        {
            return;
        }
        // The day is shown one-based, so a bonus.day of 0 becomes "1".
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "rewardName", RewardHelper.GetRewardName(bonus, true) },
            { "day", (bonus.day + 1).ToString() }
        };
        ShareObject shareObject = new ShareObject(ShareActionTypes.Bonus, ShareFunctions.GetImageFolder() + "Bonus/" + bonus.rewardType + ".png", parameters);
        Debug.Log(shareObject);
        StatisticCollector.SendEventHit("Share", "Bonus", automatic ? "Auto" : "Manual", 1);
    }
}
