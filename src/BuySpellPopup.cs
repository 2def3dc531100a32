/*
 * Shows a popup that sells a single booster of one SpellKind for rubies, or grants it for a
 * rewarded video ad. ShowPopup uses this popup only for non-stackable kinds and passes every other
 * case to SpellPopup. SetSpellKind fills the labels and wires the price button to Buy. Buy, and a
 * successful video in ShowVideoAd, both end in OnBought. OnBought reports the booster, closes the
 * popup and may cast the booster. The spellKind and castDialogAfterBuy fields carry state from
 * ShowPopup to these handlers.
 */
using UnityEngine;
using System;

public class BuySpellPopup : IngamePopup {

    public UILabel spellName;
    public UILabel spellDescr;
    public UISprite spellIcon;
    public UILabel spellCount;

    [Required]
    public PriceButton priceButton;
    public UIButton videoAdButton;
    public UIGrid ButtonGrid;
    /// <summary>
    /// Set by SetSpellKind and read by Buy and OnBought; the later handlers depend on SetSpellKind
    /// having run first.
    /// </summary>
    SpellKind spellKind;
    bool castDialogAfterBuy;
    public UILabel freeVideoLabel;
    public SpellPopupTutorial Tutorial;

    /// <summary>
    /// Only logged in OnBought; casting is decided by castDialogAfterBuy.
    /// </summary>
    const bool instantCast = true;

    public static void ShowPopup(SpellKind spellKind, bool castDialogAfterBuy = true, System.Action onClose = null, bool onlyUse = false, bool showFinger = false, bool onLose = false) {

        if (PopupManager.PopupExists(typeof(BuySpellPopup)) && !EnumHelper.Stackable(spellKind)) {
            var buySpellPopup = PrefabLibrary.GetPreloadedPopup(typeof(BuySpellPopup)) as BuySpellPopup;
            buySpellPopup.SetSpellKind(spellKind);
            buySpellPopup.onClose = onClose;
            buySpellPopup.castDialogAfterBuy = castDialogAfterBuy;
            // The video button is shown or hidden before the grid repositions, so the layout only
            // counts the buttons that are visible.
            buySpellPopup.CheckVideoAdButton(onLose);
            buySpellPopup.RepositionButtons();
            buySpellPopup.StartAnimation();
        }
        else {
            SpellPopup.ShowPopup(spellKind, onClose, false, false, true, onlyUse, showFinger);
        }
    }
    
    /// <summary>
    /// Fills in a missing ButtonGrid from the buttons' parent. If both buttons exist, priceButton's
    /// parent wins because it is checked last. Returns null when a grid is set or was found, and
    /// otherwise returns a message describing the problem.
    /// </summary>
    public string GetIntegrityCheckNotice() {
        if (ButtonGrid == null) {
            if (videoAdButton != null) {
                ButtonGrid = videoAdButton.transform.parent.GetComponent<UIGrid>();
            }
            if (priceButton != null) {
                ButtonGrid = priceButton.transform.parent.GetComponent<UIGrid>();
            }
            if (ButtonGrid != null) {
                NGUITools.SetDirty(this);
                Debug.Log("Autofixing button grid problem!");
                return null;
            } else {
                return "No button grid component found - should be parent of buttons!";
            }
        }
        return null;
    }

    void RepositionButtons() {
        if (ButtonGrid != null) {
            ButtonGrid.ForceReposition();
        }
    }

    void CheckVideoAdButton(bool onLose) {
        if (videoAdButton == null) {
            return;
        }
        // The video offer appears only for the before-lose case and only if an ad is ready right
        // now; otherwise the button is hidden.
        if (!onLose || !UnityAdManager.IsReady(VideoAdsPlace.BeforeLose, false)) {
            NGUITools.SetActive(videoAdButton.gameObject, false);
            return;
        }
        else {
            NGUITools.SetActive(videoAdButton.gameObject, true);
            EventDelegate.Set(videoAdButton.onClick, ShowVideoAd);
        }
    }

    public void ShowVideoAd()
    {
        UnityAdManager.ShowAdWhenReady(VideoAdsPlace.BeforeLose, (bool success) =>
        {
            Debug.Log("Is video ad success: " + success);
            if (success)
            {
                // The price is 0 and the forVideoAds flag is set, so the booster is reported as
                // given rather than bought, yet it still counts as a spell buy.
                OnBought(0, true, true);
            }
        });
    }

    protected internal override int GetMinVersion() {
        return 10;
    }

    /// <summary>
    /// Reports 10 when a price button exists, 5 when only the video button exists, and 0 when
    /// neither exists. GetMinVersion is 10.
    /// </summary>
    protected internal override int GetVersion() {
        if (priceButton != null) {
            return 10;
        }
        if (videoAdButton != null) {
            return 5;
        }
        return 0;
    }

    public void Buy() {
        int boosterPrice = The.rubySetup.GetBoosterPrice(spellKind);
        // Rubies are taken first; OnBought runs only after payment succeeds, except in the
        // Platformer case below.
        if (Wealth.Consume(WealthType.RUBIES, boosterPrice, TransactionType.ConvertRubies)) {

            OnBought(price: boosterPrice);

        } else {

            if (The.gameKind == GameKind.Platformer) {
                // In platformer games, a failed payment still calls OnBought with the price, but
                // skips OnSpellBuy.
                OnBought(price: boosterPrice, onSpellBuy: false);
            } else {
				PurchaseKind purchaseKind;
				// Without enough rubies, a direct purchase is started when a fast-purchase pack
				// exists for this booster; otherwise the ruby shop opens.
				if (The.rubySetup.UseFastPurchase(spellKind, out purchaseKind)) {
					Payments.Purchase(purchaseKind);
				} else {
					PopupManager.OpenShop(ShopFocusType.Ruby);
				}
            }
        }

        // Runs after every outcome, including when a purchase or the shop is only opened, so the
        // booster panel reflects whatever changed.
        BoosterPanel.UpdateBoosterButton(spellKind);

    }

    private void OnBought(int price = 0, bool onSpellBuy = true, bool forVideoAds = false) {
        Debug.Log("OnBought: " + price + " " + onSpellBuy + " " + forVideoAds);
        Debug.Log(castDialogAfterBuy);
        Debug.Log(instantCast);
        if (onSpellBuy) {
            The.gameLogicAbstract.OnSpellBuy();
        }
        int boosterCount = The.rubySetup.GetBoosterCount(spellKind);
        Debug.Log("Giving: " + spellKind + " " + boosterCount);
        if (forVideoAds)
        {
            GlobalLogic.OnBoosterGiven(VideoAdsPlace.BeforeLose, spellKind, boosterCount);
        }
        else
        {
            GlobalLogic.OnBoosterBought(spellKind, boosterCount, price);
        }
        
        // The popup closes before CastBooster, so casting starts with this popup already
        // dismissed.
        if (castDialogAfterBuy) {
            Close();
            The.gameLogicAbstract.CastBooster(spellKind);
        } else {
            Close();
        }

    }

    protected internal override bool AutofocusSetFromCode() {
        return true;
    }

    public void SetSpellKind(SpellKind newSpellKind) {
        this.spellKind = newSpellKind;
        // The sprite name comes from the enum name; for example, AddMoves uses "BoosterAddMoves".
        // The localization key for the description is built the same way, with a "Descr" suffix.
        spellIcon.spriteName = "Booster" + spellKind.ToString();
        spellIcon.MakePixelPerfect();
        spellName.text = LanguageUtils.GetUnits(1, spellKind.ToString());

        UIUtils.Localize(spellDescr, spellKind + "Descr");

        int boosterCount = The.rubySetup.GetBoosterCount(spellKind);
        var boosterPrice = The.rubySetup.GetBoosterPrice(spellKind);
        if (priceButton != null) {
            priceButton.SetAction(Buy);
            priceButton.SetPrice(boosterPrice, RewardType.RUBIES);
            // The localized format gets an empty argument, so the price is shown by SetPrice and
            // not inside the text.
            priceButton.SetText(string.Format(Localization.Get("BuySpellCountPriceSimple"), string.Empty));
            SetAutoFocusButton(priceButton.gameObject);
        }
        spellCount.text = string.Format(Localization.Get("BuySpellCount"), boosterCount,
                LanguageUtils.GetUnits(boosterCount, spellKind.ToString()));

        // Only AddMoves and AddTime set this label; for other kinds it keeps whatever text it had
        // before.
        if (freeVideoLabel != null) {
            if (spellKind == SpellKind.AddMoves) {
                freeVideoLabel.text = string.Format(Localization.Get("FreeMoves"), string.Empty);
            }
            if (spellKind == SpellKind.AddTime) {
                freeVideoLabel.text = string.Format(Localization.Get("FreeTime"), string.Empty);
            }
        }
              
        if (Tutorial != null)
        {
            Tutorial.ShowTutorial(spellKind);
        }
    }

}
