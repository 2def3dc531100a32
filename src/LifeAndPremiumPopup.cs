/*
 * Popup offering the premium account next to the player's lives. ShowPopup takes the preloaded
 * instance, stores the close callback and starts the animation. ManualStart binds the buy button
 * to the premium purchase and formats the current lives into the localized "LivesLeft" text.
 */
using System;

public class LifeAndPremiumPopup : IngamePopup
{
    public PriceButton buyButton;
    public UILabel livesLabel;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(LifeAndPremiumPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        LifeAndPremiumPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LifeAndPremiumPopup)) as LifeAndPremiumPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        buyButton.SetPurchase(PurchaseKind.PremiumAccount, this);
        livesLabel.text = string.Format(Localization.Get("LivesLeft"), Wealth.Get(WealthType.LIVES));
    }
}
