/// <summary>
/// Popup type that adds no members beyond what IngamePopup supplies.
/// </summary>
public class ReportBugPopup : IngamePopup
{
}
