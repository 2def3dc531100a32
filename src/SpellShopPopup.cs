/// <summary>
/// Popup class that adds no members to IngamePopup.
/// </summary>
public class SpellShopPopup : IngamePopup
{
}
