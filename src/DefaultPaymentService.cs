/// <summary>
/// Init sends an auth request with the device id. Purchase buys the product id made of the bundle
/// id, a dot and the lower-cased purchase kind name.
/// </summary>
public class DefaultPaymentService : AbstractPaymentService
{
    public override void Init(string param)
    {
        StartCoroutine(RequestAuthCoroutine(new AuthRequest(GlobalSetup.deviceID, "dua")));
    }

    public override void Purchase(PurchaseKind purchaseKind)
    {
        AppStore.Purchase(The.config.bundleID + "." + purchaseKind.ToString().ToLowerInvariant(), (productId, paid) => Payments.OnPurchaseResult(purchaseKind, paid));
    }
}
