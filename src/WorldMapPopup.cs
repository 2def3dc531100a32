/// <summary>
/// Popup subclass with an empty body, relying on IngamePopup.
/// </summary>
public class WorldMapPopup : IngamePopup
{
}
