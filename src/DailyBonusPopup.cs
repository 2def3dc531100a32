/*
 * Shows the daily bonus popup for a BonusResponse. SetBonus may share automatically, shows either
 * the share or the close buttons, and sets the reward name and icon. It then styles each day
 * button as past, today or future relative to the bonus day.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusPopup : IngamePopup {
    public List<DailyBonusButton> Days;
    public UILabel HeaderLabel;
    public UILabel RewardLabel;
    public List<RewardsBigIcons> icons;

    public GameObject ShareButtons;
    [Required]
    public ShareButtons shareButtons;
    public GameObject CloseButtons;

    BonusResponse bonus;

    public static void ShowPopup(BonusResponse bonusResponse, System.Action onCloseAction = null) {
        ShowPopupInternal(bonusResponse, onCloseAction);
    }

    static void ShowPopupInternal(BonusResponse bonusResponse, System.Action onCloseAction = null) {
        // When the prefab is missing, only a warning is logged; onCloseAction is never called.
        if (!PopupManager.PopupExists(typeof(DailyBonusPopup))) {
            Debug.LogWarning("Popup not found: DailyBonusPopup");
            return;
        }
        var dailyBonusPopup = PrefabLibrary.GetPreloadedPopup(typeof(DailyBonusPopup)) as DailyBonusPopup;
        dailyBonusPopup.SetBonus(bonusResponse);
        dailyBonusPopup.onClose = onCloseAction;
        dailyBonusPopup.StartAnimation();
    }

    public void ShareAction() {
        Close();
        ShareActionAutomatic(automatic: false);
    }

    void ShareActionAutomatic(bool automatic) {
        Share.ShareBonus(bonus, automatic: automatic);
    }

    internal void SetBonus(BonusResponse newbonus) {

        this.bonus = newbonus;

        // Automatic sharing happens before the popup lays out its buttons.
        if (Share.AutoShare()) {
            ShareActionAutomatic(automatic: true);
        }

        if (shareButtons == null) {
            shareButtons = ShareButtons.GetComponent<ShareButtons>();
        }
        shareButtons.SyncShareButton(ShareAction);
        
        if (Share.CanShare()) {
            NGUITools.SetActiveSelf(ShareButtons, true);
            NGUITools.SetActiveSelf(CloseButtons, false);
        } else {
            NGUITools.SetActiveSelf(ShareButtons, false);
            NGUITools.SetActiveSelf(CloseButtons, true);
        }

        RewardLabel.text = RewardHelper.GetRewardName(bonus, true);
        RewardsBigIcons.Set(icons, bonus);
        // The bonus day wraps around the number of day buttons, and this writes back into the
        // response object. For example, with 7 buttons day 8 becomes 1, and the header shows 2.
        bonus.day = bonus.day % Days.Count;

        HeaderLabel.text = string.Format(Localization.Get("DailyCongratsDescrLong"), bonus.day + 1);

        foreach (var button in Days) {
            int day = button.day;

            button.SetConfig(newbonus.config);

            if (day == bonus.day) {
                button.SetTodaysDesign();
            } else if (day < bonus.day) {
                button.SetPastDesign();
            } else {
                button.SetFutureDesign();
            }
        }
    }
}
