/*
 * Button with a text label and a price label that runs a stored action when clicked. SetPurchase
 * shows the partner price with two decimals in invariant culture, such as "3.99". It also sets the
 * action to buy the item and then close the given popup. SetPrice shows an in-game amount with the
 * currency's icon.
 */
using System;
using System.Globalization;
using UnityEngine;

public class PriceButton : MonoBehaviour
{
    public UILabel textLabel;
    public UILabel priceLabel;
    private Action action;

    public void SetAction(Action newAction)
    {
        action = newAction;
    }

    public void SetPrice(int price, RewardType currency)
    {
        if (priceLabel != null)
        {
            priceLabel.text = price + " " + RewardHelper.GetFontIcon(currency);
        }
    }

    public void SetText(string text)
    {
        if (textLabel != null)
        {
            textLabel.text = text;
        }
    }

    public void SetPurchase(PurchaseKind purchaseKind, IngamePopup popup)
    {
        SetText(Payments.GetItemPriceFloat(purchaseKind).ToString("0.00", CultureInfo.InvariantCulture));
        SetAction(() =>
        {
            Payments.Purchase(purchaseKind);
            popup.Close();
        });
    }

    void OnClick()
    {
        action();
    }
}
