/// <summary>
/// Popup type with no members beyond IngamePopup.
/// </summary>
public class NotEnoughGoldPopup : IngamePopup
{
}
