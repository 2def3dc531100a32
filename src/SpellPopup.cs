// The popup to use or buy a booster.
using System;
using UnityEngine;

public class SpellPopup : IngamePopup
{
    public UILabel SpellName;
    public UILabel SpellCount;
    public UILabel Price;
    public UIButton UseButton;
    public UIButton BuyButton;
    public GameObject Finger;
    private SpellKind spellKind;
    private bool castAfterBuy;
    private bool closeAfterBuy;
    private bool closeAfterUse;
    private bool onlyUse;
    private bool buySpell;

    /// <summary>
    /// Stores the flags on the preloaded popup before calling Refresh, because Refresh and the Use
    /// and Buy handlers read them. The finger is shown only when showFinger is set.
    /// </summary>
    public static void ShowPopup(SpellKind spellKind, Action onClose, bool castAfterBuy, bool closeAfterBuy, bool closeAfterUse, bool onlyUse = false, bool showFinger = false, bool buySpell = false)
    {
        SpellPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SpellPopup)) as SpellPopup;
        popup.onClose = onClose;
        popup.spellKind = spellKind;
        popup.castAfterBuy = castAfterBuy;
        popup.closeAfterBuy = closeAfterBuy;
        popup.closeAfterUse = closeAfterUse;
        popup.onlyUse = onlyUse;
        popup.buySpell = buySpell;
        NGUITools.SetActive(popup.Finger, showFinger);
        popup.Refresh();
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        EventDelegate.Set(UseButton.onClick, Use);
        EventDelegate.Set(BuyButton.onClick, Buy);
    }

    /// <summary>
    /// Use appears only when at least one booster is in stock. Buy is hidden by onlyUse and is
    /// otherwise shown when stock is empty or buySpell forces it. With 2 in stock and buySpell
    /// false, only Use shows.
    /// </summary>
    void Refresh()
    {
        int count = GlobalLogic.GetBoosterCount(spellKind);
        SpellName.text = LanguageUtils.GetUnits(1, spellKind.ToString());
        SpellCount.text = count.ToString();
        Price.text = The.rubySetup.GetBoosterPrice(spellKind).ToString();
        NGUITools.SetActive(UseButton.gameObject, count > 0);
        NGUITools.SetActive(BuyButton.gameObject, !onlyUse && (count == 0 || buySpell));
    }

    /// <summary>
    /// Casts the booster, then closes when closeAfterUse is set, or redraws the count otherwise.
    /// </summary>
    void Use()
    {
        The.gameLogicAbstract.CastBooster(spellKind);
        if (closeAfterUse)
        {
            Close();
        }
        else
        {
            Refresh();
        }
    }

    void Buy()
    {
        int price = The.rubySetup.GetBoosterPrice(spellKind);
        // If the rubies cannot be paid, the ruby shop opens and the popup stays as it was.
        if (!Wealth.Consume(WealthType.RUBIES, price, TransactionType.ConvertRubies))
        {
            PopupManager.OpenShop(ShopFocusType.Ruby);
            return;
        }
        The.gameLogicAbstract.OnSpellBuy();
        GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);
        // castAfterBuy takes priority over closeAfterBuy. Casting goes through Use, so
        // closeAfterUse then decides whether the popup closes.
        if (castAfterBuy)
        {
            Use();
        }
        else if (closeAfterBuy)
        {
            Close();
        }
        else
        {
            Refresh();
        }
    }
}
