/// <summary>
/// Popup type with no members beyond IngamePopup.
/// </summary>
public class PaymentErrorPopup : IngamePopup
{
}
