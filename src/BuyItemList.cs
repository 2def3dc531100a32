using System;
using UnityEngine;

public class BuyItemList : MonoBehaviour
{
    public void Init(Action onBought)
    {
        throw new NotImplementedException("shop");
    }
}
