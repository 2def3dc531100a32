// Stand-in for the GooglePlus partner plug-in (it derives from the game's AbstractPaymentService, so it lives in src); it never signs in.
public class GooglePlus : AbstractPaymentService
{
    public ProgressAbstract localProgress;
    public string localHash;

    public override void Init(string param)
    {
        IntegrationCallbacks.OnLoginFailed(GetType().Name + ": partner sign-in is not available");
    }

    public override void Purchase(PurchaseKind purchaseKind)
    {
        basePaymentService.Purchase(purchaseKind);
    }
}
