/*
 * Builds and runs the shop popup that sells ruby packs, and hands the spell and item lists the
 * popup's Close as their callback. ShowPopup picks the tab, then PreparePaymentButtons clones one
 * button from ButtonPrefab per pack, then starts the popup animation. AfterStartAnimation lets the
 * grid lay the clones out, then may fade them in. The clones live in buyRubyButtonList and are
 * reused on later openings. Each clone reports a purchase back through BuyRuby.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuyScreenNew : IngamePopup {

    public BuyScreenButton ButtonPrefab;
    public GameObject animButton;
    [Required("We dont use buyScreenButton width/Height anymore")]
    public UIGrid grid;

    private List<BuyScreenButton> buyRubyButtonList = new List<BuyScreenButton>();

    public bool horizontalButtons;

    public List<Transform> buttonsBefore = new List<Transform>();
    public List<Transform> buttonsAfter = new List<Transform>();

    public BuySpellList buySpellList;
    public BuyItemList buyItemList;

    public TabControl tabControl;

    public bool makeAnimation = false;

    public int ButtonMaxCount = 8;

    public System.Action onConvert;

    public List<int> availableIndexes = null;

    public int popularId;

    public int additionalBadgeId;

    public int additionalBonus2Id;

    public static void ShowPopup(TabType tabType = TabType.Ruby, System.Action onClose = null) {
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(BuyScreenNew)) as BuyScreenNew;
        popup.SetShopType(tabType);
        popup.PreparePaymentButtons();
        popup.StartAnimation();
        popup.onClose = onClose;
    }

    private void SetShopType(TabType tabType) {
        if (tabControl != null)
        {
            tabControl.SetActiveTab(tabType);
        }
    }

    /// <summary>
    /// Clones buttons only when no live clone remains. GetButtonList skips destroyed entries, so a
    /// popup that was opened before keeps its old buttons and pack list.
    /// </summary>
    void PreparePaymentButtons() {
        
        if (buySpellList!=null)
        {
            buySpellList.Init(Close);
        }
        if (buyItemList!=null)
        {
            buyItemList.Init(Close);
        }

        if (GetButtonList().Count == 0) {
            buyRubyButtonList.Clear();
            var purchaseKinds = The.paymentService.ListAvailableForSellRubiesPacks();
            var showNr = 0;

            // lowestRatio is the worst value per unit of price across all packs, which every
            // button gets for comparison. Example: a pack of 100 at price 1.0 gives 100 and a pack
            // of 550 at 5.0 gives 110, so lowestRatio is 100.
            var lowestRatio = float.MaxValue;
            foreach (var purchaseKind in purchaseKinds) {
                lowestRatio = Mathf.Min(lowestRatio, Payments.GetItemValue(purchaseKind) / Payments.GetItemPriceFloat(purchaseKind));
            }

            var maxCount = System.Math.Min(ButtonMaxCount, purchaseKinds.Length);
            int i = 0;
            var offer = SpecialSaleManager.ActiveOffer();
            foreach (var currentItemType in purchaseKinds) {
                // i is the pack's 1-based position and advances even for skipped packs.
                // availableIndexes lists, in order, the positions to show. With [2,4] and five
                // packs, positions 2 and 4 become buttons 0 and 1, and the rest are skipped.
                // maxCount stays min(ButtonMaxCount, pack count) and is passed on for layout even
                // when fewer buttons appear.
                i++;
                if (showNr >= maxCount) continue;
                if (availableIndexes != null && availableIndexes.Count > 0)
                {
                    if(showNr >= availableIndexes.Count || availableIndexes[showNr] != i)
                        continue;
                }
                AddButton(currentItemType, showNr, maxCount, i, lowestRatio, offer);
                showNr++;
            }
            // Hides the template so only the clones show.
            NGUITools.SetActiveSelf(ButtonPrefab.gameObject, false);
        }

        if (animButton != null) {
            // The click handler is attached only at runtime, not while the scene is edited in the
            // editor.
            if (Application.isPlaying || !Application.isEditor) {
                UIEventListener.Get(animButton).onClick = (a) => StartButtonAnimation();
            }
            NGUITools.SetActiveSelf(animButton, false);
        }
    }



    void AfterReposition() {
        if (makeAnimation) {
            StartButtonAnimation();
        }
    }

    void AddButton(PurchaseKind currentItemType, int index, int maxCount, int purchaseIndex, float lowestRatio, OfferData offer = null) {
        // Each clone is parented next to the template, so it shares the template's container (the
        // grid when one is set).
        var newBuyObject = NGUITools.AddChild(ButtonPrefab.transform.parent.gameObject, ButtonPrefab.gameObject);
        var buyScreenButton = newBuyObject.GetComponent<BuyScreenButton>();
        buyRubyButtonList.Add(buyScreenButton);

        Debug.Log("adding panel " + buyScreenButton.name);

        NGUITools.SetActiveSelf(buyScreenButton.gameObject, true);
        buyScreenButton.SetPopup(this);
        // popularId marks the first pack with a base value of 100. It must be set before Init,
        // which receives it. It is only chosen automatically when availableIndexes does not filter
        // the packs.
        if (availableIndexes == null || availableIndexes.Count == 0) {
            if (Payments.GetItemBaseValue(currentItemType) == 100) {
                popularId = index;
            }
        }

        buyScreenButton.SetOffer(offer);

        if (makeAnimation) {
            // When animating, the clone starts transparent, and StartButtonAnimation later fades
            // it in.
            buyScreenButton.SetTransparent();
        }

        buyScreenButton.Init(currentItemType, purchaseIndex, index, lowestRatio, maxCount, popularId, additionalBadgeId, additionalBonus2Id, horizontalButtons);


        // Without a grid, each button places itself from its index and the total count.
        if (grid == null) {
            buyScreenButton.SetPosition(index, maxCount, horizontalButtons, 0);
        }

        buyScreenButton.SetAction(BuyRuby);

        if (buyScreenButton.isPopular) {
            SetAutoFocusButton(buyScreenButton.gameObject);
        }
    }

    protected internal override bool AutofocusSetFromCode() {
        return true;
    }

    List<GameObject> GetButtonList() {
        var result = new List<GameObject>();
        foreach (var button in buyRubyButtonList) {
            if (button != null) {
                result.Add(button.gameObject);
            }
        }
        return result;
    }

    /// <summary>
    /// When a grid exists, the button animation waits for the grid's reposition callback so it runs
    /// on the final positions.
    /// </summary>
    protected override void AfterStartAnimation() {
        if (grid != null) {
            grid.repositionNow = true;
            grid.onReposition = AfterReposition;
        } else {
            AfterReposition();
        }

    }

    void StartButtonAnimation() {
        if (makeAnimation) {
            foreach (var button in buyRubyButtonList) {
                button.SetTransparent();
            }
            UIUtils.AnimateButtons(GetButtonList(), true);
        }
    }

    /// <summary>
    /// Starts the purchase either way. The popup closes only when real-money purchases are not
    /// disabled for the current partner.
    /// </summary>
    void BuyRuby(PurchaseKind type) {
        if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled) {
            Payments.Purchase(type);
        } else {
            Payments.Purchase(type);
            Close();
        }
    }

}
