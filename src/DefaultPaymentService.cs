using System;

public class DefaultPaymentService : AbstractPaymentService
{
    public override void Init(string param)
    {
        throw new NotImplementedException("shop");
    }

    public override void Purchase(PurchaseKind purchaseKind)
    {
        throw new NotImplementedException("shop");
    }
}
