// Stand-in for the AmazonPaymentService partner plug-in (it derives from the game's AbstractPaymentService, so it lives in src); it never signs in.
public class AmazonPaymentService : AbstractPaymentService
{
    public override void Init(string param)
    {
        IntegrationCallbacks.OnLoginFailed(GetType().Name + ": partner sign-in is not available");
    }

    public override void Purchase(PurchaseKind purchaseKind)
    {
        basePaymentService.Purchase(purchaseKind);
    }
}
