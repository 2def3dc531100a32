/// <summary>
/// An in-game popup that adds nothing to IngamePopup.
/// </summary>
public class CampaignUnlockPopup : IngamePopup
{
}
