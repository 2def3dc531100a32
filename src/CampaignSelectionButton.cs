/*
 * Button that starts its campaign from the selection screen. Unless the button is disabled or no
 * screen is set, a click disables all buttons, closes the screen and starts the campaign.
 * CenterCampaignButton and Disable switch both the local flag and the UI enabled state.
 */
using UnityEngine;

public class CampaignSelectionButton : MonoBehaviour
{
    public Campaign campaign;
    public Transform scalePanel;
    internal CampaignSelectionScreen campaignSelectionScreen;
    bool disabled;

    void OnClick()
    {
        if (disabled || campaignSelectionScreen == null)
        {
            return;
        }
        // Disabling every button first blocks further clicks while the screen closes.
        campaignSelectionScreen.DisableAllButtons();
        campaignSelectionScreen.Close();
        campaignSelectionScreen.StartCampaign(campaign);
    }

    public void CenterCampaignButton()
    {
        disabled = false;
        UIUtils.SetEnabled(this, true);
    }

    public void Disable()
    {
        disabled = true;
        UIUtils.SetEnabled(this, false);
    }
}
