/// <summary>
/// Popup type with no behavior beyond IngamePopup.
/// </summary>
public class BuyGoldScreenNew : IngamePopup
{
}
