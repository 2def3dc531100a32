using System;
using UnityEngine;

public class PriceButton : MonoBehaviour
{
    public UILabel textLabel;
    private Action action;

    public void SetAction(Action newAction)
    {
        action = newAction;
    }

    public void SetPrice(int price, RewardType currency)
    {
        throw new NotImplementedException("shop");
    }

    public void SetText(string text)
    {
        if (textLabel != null)
        {
            textLabel.text = text;
        }
    }
}
