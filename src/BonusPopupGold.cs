/// <summary>
/// Popup type for a gold bonus, adding nothing to IngamePopup.
/// </summary>
public class BonusPopupGold : IngamePopup
{
}
