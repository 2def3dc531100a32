/*
 * One ruby-pack button on the buy screen. Init writes its labels, icon and badges for a purchase
 * kind, SetPosition places it in a row or column, and a click passes the stored purchase kind to
 * the action from SetAction. SetOffer must come before Init for the offer's bonus to show in the
 * amount.
 */
using System;
using System.Globalization;
using UnityEngine;

public class BuyScreenButton : MonoBehaviour
{
    public bool isPopular;
    public UILabel rubiesLabel;
    public UILabel priceLabel;
    public UILabel bonusLabel;
    public UISprite icon;
    public GameObject popularBadge;
    public GameObject additionalBadge;
    public GameObject additionalBonus2;
    public float spacing = 160f;
    private OfferData offer;
    private Action<PurchaseKind> action;
    private PurchaseKind purchaseKind;

    public void SetPopup(BuyScreenNew newPopup)
    {
        // The button answers through its action; it needs nothing of the popup.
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
        // Shrinks the button to zero scale, which hides it without deactivating it.
        transform.localScale = Vector3.zero;
    }

    public void Init(PurchaseKind purchaseKind, int purchaseIndex, int index, float lowestRatio, int maxCount, int popularId, int additionalBadgeId, int additionalBonus2Id, bool horizontal)
    {
        this.purchaseKind = purchaseKind;
        name = purchaseKind.ToString();
        isPopular = index == popularId;
        int value = Payments.GetItemValue(purchaseKind);
        float price = Payments.GetItemPriceFloat(purchaseKind);
        // Percent more rubies per unit of price than lowestRatio, rounded. For example, value 550,
        // price 5.00 and lowestRatio 100 give 550 / 5 / 100 - 1 = 0.1, shown as +10%. It is
        // computed before the offer bonus is added.
        int bonus = Mathf.RoundToInt((value / price / lowestRatio - 1f) * 100f);
        if (offer != null)
        {
            // Integer arithmetic truncates: 550 with 20 percent gives 660, while 99 with 15
            // percent adds 14.
            value += value * offer.bonusPercent / 100;
        }
        rubiesLabel.text = value + " " + RewardHelper.GetFontIcon(RewardType.RUBIES);
        // Invariant culture keeps a dot and two decimals whatever the device locale.
        priceLabel.text = price.ToString("0.00", CultureInfo.InvariantCulture);
        bonusLabel.text = bonus > 0 ? "+" + bonus + "%" : string.Empty;
        // The sprite is picked by purchaseIndex; 2 gives RubyPack2.
        icon.spriteName = "RubyPack" + purchaseIndex;
        NGUITools.SetActiveSelf(popularBadge, isPopular);
        NGUITools.SetActiveSelf(additionalBadge, index == additionalBadgeId);
        NGUITools.SetActiveSelf(additionalBonus2, index == additionalBonus2Id);
    }

    public void SetPosition(int index, int maxCount, bool horizontal, int offset)
    {
        // Centres the buttons on zero. With maxCount 3, spacing 160 and offset 0, indices 0, 1 and
        // 2 land at -160, 0 and 160. Vertical layout negates the shift, so index 0 sits on top.
        float shift = (index - (maxCount - 1) / 2f) * spacing + offset;
        transform.localPosition = horizontal ? new Vector3(shift, 0f, 0f) : new Vector3(0f, -shift, 0f);
    }

    void OnClick()
    {
        // Requires SetAction to have been called first.
        action(purchaseKind);
    }
}
