/// <summary>
/// DefaultPaymentService subclass with no members of its own.
/// </summary>
public class CheatsPaymentService : DefaultPaymentService
{
}
