/*
 * Popup showing the current lives, with a button leading to the ruby shop. Update rewrites the
 * label every frame, so it follows lives changing while the popup is open.
 */
using UnityEngine;

public class LifePopup : IngamePopup
{
    public UILabel livesLabel;
    public UIButton refillButton;

    public static void ShowPopup()
    {
        // When no LifePopup exists, a small item popup with the life icon and lives text is shown
        // instead.
        if (!PopupManager.PopupExists(typeof(LifePopup)))
        {
            SmallItemPopup.ShowPopup(Icons.Life, string.Format(Localization.Get("LivesLeft"), Wealth.Get(WealthType.LIVES)));
            return;
        }
        LifePopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LifePopup)) as LifePopup;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        if (refillButton != null)
        {
            // Closes this popup before opening the shop on the ruby tab.
            EventDelegate.Set(refillButton.onClick, () =>
            {
                Close();
                PopupManager.OpenShop(ShopFocusType.Ruby);
            });
        }
    }

    void Update()
    {
        if (livesLabel != null)
        {
            livesLabel.text = Wealth.Get(WealthType.LIVES).ToString();
        }
    }
}
