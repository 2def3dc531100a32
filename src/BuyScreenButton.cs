using System;
using UnityEngine;

public class BuyScreenButton : MonoBehaviour
{
    public bool isPopular;
    private BuyScreenNew popup;
    private OfferData offer;
    private Action<PurchaseKind> action;

    public void SetPopup(BuyScreenNew newPopup)
    {
        popup = newPopup;
    }

    public void SetOffer(OfferData newOffer)
    {
        offer = newOffer;
    }

    public void SetAction(Action<PurchaseKind> newAction)
    {
        action = newAction;
    }

    public void SetTransparent()
    {
        throw new NotImplementedException("shop");
    }

    public void Init(PurchaseKind purchaseKind, int purchaseIndex, int index, float lowestRatio, int maxCount, int popularId, int additionalBadgeId, int additionalBonus2Id, bool horizontal)
    {
        throw new NotImplementedException("shop");
    }

    public void SetPosition(int index, int maxCount, bool horizontal, int offset)
    {
        throw new NotImplementedException("shop");
    }
}
