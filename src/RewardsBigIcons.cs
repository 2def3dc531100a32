/*
 * Among a set of reward icons, shows only the ones whose rewardType matches the bonus, sets their
 * sprite from the bonus and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsBigIcons : MonoBehaviour {
    public RewardType rewardType;
    public UISprite icon;

    public static void Set(List<RewardsBigIcons> icons, BonusResponse bonus) {
        foreach (var icon in icons) {
            if (icon == null) {
                continue;
            }
            if (icon.rewardType == bonus.rewardType) {
                NGUITools.SetActive(icon.gameObject, true);
                icon.SetSprite(RewardHelper.GetRewardSpriteName(bonus));
            } else {
                NGUITools.SetActive(icon.gameObject, false);
            }
        }
    }

    void SetSprite(string spriteName) {
        // An empty name leaves the previous sprite in place.
        if (icon != null && !string.IsNullOrEmpty(spriteName)) {
            icon.spriteName = spriteName;
        }
    }
}
