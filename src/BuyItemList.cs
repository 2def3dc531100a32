/*
 * Adds one price button per gold pack in the ruby setup, each cloned from buttonPrefab as a child.
 * Each button shows the gold amount and its ruby price, and it calls onBought only when the
 * ruby-to-gold conversion succeeds.
 */
using System;
using UnityEngine;

public class BuyItemList : MonoBehaviour
{
    public PriceButton buttonPrefab;

    public void Init(Action onBought)
    {
        foreach (GoldPackConfig pack in The.rubySetup.GoldExchangeRates)
        {
            // Held in a local so each button's action converts its own pack.
            GoldPack goldPack = pack.Pack;
            PriceButton button = NGUITools.AddChild(gameObject, buttonPrefab.gameObject).GetComponent<PriceButton>();
            button.name = goldPack.ToString();
            button.SetText(pack.Gold + " " + RewardHelper.GetFontIcon(RewardType.GOLD));
            button.SetPrice(pack.Ruby, RewardType.RUBIES);
            button.SetAction(() =>
            {
                if (Integration.ConvertRubiesToGold(goldPack))
                {
                    onBought();
                }
            });
        }
    }
}
