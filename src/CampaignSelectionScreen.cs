/*
 * Runs a swipeable campaign picker driven by a progress bar whose value, from 0 to 1, maps onto
 * indexes in campaignButtonList. ShowPopup loads saves, then initializes and animates the screen.
 * RealStartAnimation centers the current campaign by setting that value. Each scroll calls
 * NotifyScroll, which moves the indicator, rescales the centered button and its neighbours, and
 * enables the arrows. Choosing a campaign goes through StartCampaign to setCampaignAction or the
 * default starter.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignSelectionScreen : IngamePopup {

    public List<CampaignSelectionButton> campaignButtonList;

    public UIProgressBar progress;
    public Transform progressShow;

    public GameObject leftButton;
    public GameObject rightButton;

    internal System.Action<Campaign> setCampaignAction;

    /// <summary>
    /// These scales apply to the centered button and its neighbours; Start copies either the normal
    /// or the wide pair into the Real fields.
    /// </summary>
    public float biggerSizeScale = 1.070863f;
    public float smallerSizeScale = 0.3491234f;
    public float biggerSizeScaleWide = 1.070863f;
    public float smallerSizeScaleWide = 0.3491234f;
    public bool prevNextSizeChange = false;
    public bool useWideScale = false;

    float smallerScaleReal;
    float biggerScaleReal;

    public Campaign currentCampaign;

    /// <summary>
    /// The last index the arrows were synced for, so SyncNextPrevButtons skips repeated calls. -1
    /// forces the first sync.
    /// </summary>
    int prevScaledIndex = -1;

	/// <summary>
	/// Counts scroll notifications; the first four also rerun InitCampaign.
	/// </summary>
	int firstNotify = 0;

    public static bool PopupExists() {
        // With fewer than two campaigns there is nothing to choose, so the screen counts as absent
        // and ShowPopup starts the highest campaign directly.
        if (The.campaigns.GetCampaignCount() < 2) {
            Debug.Log("No campaign selection screen - too less campaigns!");
            return false;
        }
        return PopupManager.PopupExists(typeof(CampaignSelectionScreen));
    }

    public static void ShowPopup(Campaign campaign, System.Action<Campaign> setCampaignAction = null, System.Action onClose = null) {
        // Progress is checked and a save is loaded or created before anything reads campaign
        // state.
        Saves.CheckProgress();
        Saves.LoadSaveOrCreateNew();
        if (PopupExists()) {
            var screen = PrefabLibrary.GetPreloadedPopup(typeof(CampaignSelectionScreen)) as CampaignSelectionScreen;
            screen.onClose = onClose;
            screen.Init(campaign);
            screen.StartAnimation();
            screen.setCampaignAction = setCampaignAction;
            ZenmerexHelper.CheckZenmerexOffers();
        } else {
            ProgressLogic.StartMaxCampaign();
        }
    }

    protected internal override void RealStartAnimation(bool useAnimation = true) {
        base.RealStartAnimation(useAnimation);
        // Centering happens after the base animation has started, so the progress value and arrows
        // match currentCampaign.
        CenterCurrentCampaignButton();
    }

    protected override void ManualStart() {
        Music.Play(MusicTrackKind.Map, true);
    }

    protected override void BeforeClose() {
        Music.RestorePrevious();
    }

    // Use this for initialization
    void Start () {

        smallerScaleReal = smallerSizeScale;
        biggerScaleReal = biggerSizeScale;

        // The wide values replace the normal ones only when enabled and the screen reports as
        // wide. This is chosen once, at Start.
        if (useWideScale && ScreenSizeListener.IsWide()) {
            smallerScaleReal = smallerSizeScaleWide;
            biggerScaleReal = biggerSizeScaleWide;
        }
    }

    void Init(Campaign campaign) {
        currentCampaign = campaign;

        foreach (var button in campaignButtonList) {
            button.campaignSelectionScreen = this;
        }

        InitCampaign();

    }

    protected internal override bool AutofocusSetFromCode() {
        return true;
    }

    public void NotifyScroll() {

        if (progressShow != null) {
            // The indicator moves by 200 units over the full range: a value of 0 gives x=100, 0.5
            // gives 0 and 1 gives -100.
            progressShow.localPosition = new Vector3(-200f * (progress.value - 0.5f), 0, 0);
        }

        ScaleNextPrevButtonsFloat();
        SyncNextPrevButtons(GetCurrentIndex());

		if (firstNotify <= 3) {
			InitCampaign();
			firstNotify++;
		}

    }

    int GetCurrentIndex() {
        if ((campaignButtonList == null) || (campaignButtonList.Count <= 1)) {
            return 0;
        }
        if (progress == null) {
            return 0;
        }
        // With n buttons, each step is 1/(n-1). For example, with 5 buttons the step is 0.25 and a
        // value of 0.6 gives 2.4, which rounds to 2. Math.Round rounds halves to even, so 0.625
        // (2.5) also gives 2.
        float jump = 1f / (campaignButtonList.Count - 1);
        return (int)System.Math.Round(progress.value / jump);
    }

    float GetCurrentIndexFloat() {
        if ((campaignButtonList == null) || (campaignButtonList.Count <= 1)) {
            return 0;
        }
        float jump = 1f / (campaignButtonList.Count - 1);
        return progress.value / jump;
    }

    public void ScaleNextPrevButtonsFloat() {

        var currentIndex = GetCurrentIndex();

        if(prevNextSizeChange) {
            var prevButton = GetCampaignButton(currentIndex - 1);
            var nextButton = GetCampaignButton(currentIndex + 1);
            var currentButton = GetCampaignButton(currentIndex);

            // diff runs from -1 to 1 across half a step on either side, and diffNorm = 1-|diff|.
            // At exactly index 2 the button is at full size. At 2.25, diff is 0.5 and diffNorm is
            // 0.5, so the scale is halfway. At 2.5 the button is at the smaller size.
            var diff = (GetCurrentIndexFloat() - currentIndex) * 2;

            var diffNorm = Mathf.Abs( (Mathf.Abs(diff) - 1 ) );

            if (prevButton != null) {
                // Neighbours stay at the small scale and are disabled, so only the centered
                // campaign can be tapped.
                prevButton.transform.localScale = Vector2.one * smallerScaleReal;
                UIUtils.SetEnabled(prevButton.transform, false);
            }
            if (nextButton != null) {
                nextButton.transform.localScale = Vector2.one * smallerScaleReal;
                UIUtils.SetEnabled(nextButton.transform, false);
            }
            if (currentButton != null) {
                currentButton.transform.localScale = Vector2.Lerp(Vector2.one * smallerScaleReal, Vector2.one * biggerScaleReal, diffNorm);
                UIUtils.SetEnabled(currentButton.transform, true);
            }

        }
    }

    public void SyncNextPrevButtons(int currentActiveIndex) {
        

        if (currentActiveIndex == prevScaledIndex) {
            return;
        }

        prevScaledIndex = currentActiveIndex;

        Debug.Log("Current active:" + currentActiveIndex);

        if (leftButton != null) {
            UIUtils.SetEnabled(leftButton.transform, currentActiveIndex != 0);
        }

        if (rightButton != null) {
            // The left arrow is enabled everywhere except the first index, and the right arrow
            // everywhere except the last.
            UIUtils.SetEnabled(rightButton.transform, currentActiveIndex < campaignButtonList.Count - 1);
        }
    }

    /// <summary>
    /// Returns the button's scalePanel, which is what gets scaled, or null when the index is out of
    /// range or the entry is empty.
    /// </summary>
    GameObject GetCampaignButton(int buttonIndex) {

        if (buttonIndex < 0) {
            return null;
        }

        if (campaignButtonList.Count <= buttonIndex) {
            return null;
        }
        var result = campaignButtonList[buttonIndex];

        if (result == null) {
            return null;
        }
        return result.scalePanel.gameObject;
    }

    public void CenterCurrentCampaignButton() {

        Debug.Log("CenterCurrentCampaignButton: " + currentCampaign);
        int index = 0;
        foreach (var button in campaignButtonList) {
            if (button.campaign == currentCampaign) {
                if (progress != null) {
                    // Maps the index back to a bar value: with 3 campaigns, index 1 gives 0.5.
                    float minValue = (float)index / (campaignButtonList.Count - 1);
                    progress.value = minValue;
                }
                SyncNextPrevButtons(index);
                Debug.Log("Centering: " + currentCampaign, button.gameObject);
                button.CenterCampaignButton();
                break;
            }
            index++;
        }
    }

    void InitCampaign() {
        ScaleNextPrevButtonsFloat();
    }

    internal void DisableAllButtons() {
        foreach (var button in campaignButtonList) {
            button.Disable();
        }
    }


    /// <summary>
    /// A caller-supplied action replaces the default campaign start.
    /// </summary>
    public void StartCampaign(Campaign campaign) {
        if (setCampaignAction != null) {
            setCampaignAction(campaign);
        } else {
            ProgressLogic.StartCampaign(campaign);
        }
    }
}
