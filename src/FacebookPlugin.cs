// Stand-in for the FacebookPlugin partner plug-in (it derives from the game's AbstractPaymentService, so it lives in src); it never signs in.
public class FacebookPlugin : AbstractPaymentService
{
    private ProgressAbstract localProgress;
    private string localHash;

    public void SetProgress(ProgressAbstract progress, string hash)
    {
        localProgress = progress;
        localHash = hash;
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
