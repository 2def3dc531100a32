/// <summary>
/// An IngamePopup subclass declaring nothing of its own.
/// </summary>
public class StarterPackPopup : IngamePopup
{
}
