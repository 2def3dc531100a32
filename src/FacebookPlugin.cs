// Stand-in for the FacebookPlugin partner plug-in (it derives from the game's AbstractPaymentService, so it lives in src); it never signs in.
public class FacebookPlugin : AbstractPaymentService
{
    public void SetProgress(ProgressAbstract progress, string hash)
    {
        // Partner sign-in never happens here, so there is no partner save to keep the progress for.
    }

    public override void Init(string param)
    {
        IntegrationCallbacks.OnLoginFailed(GetType().Name + ": partner sign-in is not available");
    }

    public override void Purchase(PurchaseKind purchaseKind)
    {
        basePaymentService.Purchase(purchaseKind);
    }
}
