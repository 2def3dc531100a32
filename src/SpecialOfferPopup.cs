/// <summary>
/// Popup with no members; all its behaviour comes from IngamePopup.
/// </summary>
public class SpecialOfferPopup : IngamePopup
{
}
