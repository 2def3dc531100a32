/*
 * Fills a list with one price button per booster from the ruby setup, labelled with its pack size
 * and priced in rubies. Pressing a button spends the rubies, and only when that succeeds does it
 * record the purchase and call onBought.
 */
using System;
using UnityEngine;

public class BuySpellList : MonoBehaviour
{
    public PriceButton buttonPrefab;

    public void Init(Action onBought)
    {
        foreach (SpellKind kind in The.rubySetup.GetBoosters())
        {
            int price = The.rubySetup.GetBoosterPrice(kind);
            int count = The.rubySetup.GetBoosterCount(kind);
            PriceButton button = NGUITools.AddChild(gameObject, buttonPrefab.gameObject).GetComponent<PriceButton>();
            button.name = kind.ToString();
            button.SetText(count + " " + LanguageUtils.GetUnits(count, kind.ToString()));
            button.SetPrice(price, RewardType.RUBIES);
            button.SetAction(() =>
            {
                if (Wealth.Consume(WealthType.RUBIES, price, TransactionType.ConvertRubies))
                {
                    GlobalLogic.OnBoosterBought(kind, count, price);
                    onBought();
                }
            });
        }
    }
}
