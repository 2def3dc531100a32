using System;
using UnityEngine;

public class BuySpellList : MonoBehaviour
{
    public void Init(Action onBought)
    {
        throw new NotImplementedException("shop");
    }
}
