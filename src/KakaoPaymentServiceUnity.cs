// Stand-in for the KakaoPaymentServiceUnity partner plug-in (it derives from the game's AbstractPaymentService, so it lives in src); it never signs in.
public class KakaoPaymentServiceUnity : AbstractPaymentService
{
    public override void Init(string param)
    {
        // Init reports a failed login at once. Purchases go to basePaymentService.
        IntegrationCallbacks.OnLoginFailed(GetType().Name + ": partner sign-in is not available");
    }

    public override void Purchase(PurchaseKind purchaseKind)
    {
        basePaymentService.Purchase(purchaseKind);
    }
}
