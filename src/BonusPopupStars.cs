/// <summary>
/// Popup type for a stars bonus, adding nothing to IngamePopup.
/// </summary>
public class BonusPopupStars : IngamePopup
{
}
