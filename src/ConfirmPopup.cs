/*
 * A message popup with a close button and an optional second button. Init hides the second button
 * unless it has both a label and an action, and then moves the close button to the horizontal
 * center. When pressed, the second button cancels the popup first and then runs its action.
 */
using UnityEngine;

public class ConfirmPopup : IngamePopup {

    [Required]
    public UILabel Header;
    public UIButton ConfirmButton;
    public UILabel ConfirmLabel;

    internal System.Action secondButtonAction;

    public static void ShowPopup(string headerText, System.Action onClose = null) {
        ShowPopup(headerText, string.Empty, null, onClose);
    }

    public static void ShowPopup(string headerText, string secondButtonText, System.Action secondButtonAction, System.Action onClose = null) {
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(ConfirmPopup)) as ConfirmPopup;
        popup.onClose = onClose;
        popup.Init(headerText, secondButtonText, secondButtonAction);
        popup.StartAnimation();
    }

    internal void Init(string headerText, string secondButtonText, System.Action secondButtonAction) {
        Header.text = headerText;
        if (string.IsNullOrEmpty(secondButtonText) || secondButtonAction == null) {
            NGUITools.SetActiveSelf(ConfirmButton.gameObject, false);
            // Only x is reset to 0; y keeps its prefab value.
            CloseButton.transform.localPosition = new Vector2(0, CloseButton.transform.localPosition.y);
        } else {
            NGUITools.SetActiveSelf(ConfirmButton.gameObject, true);
            ConfirmLabel.text = secondButtonText;
            this.secondButtonAction = secondButtonAction;
        }
    }

    protected override void ManualStart() {
        EventDelegate.Set(ConfirmButton.onClick, () => {
            // Cancel runs before the action, so any popup the action opens appears after this one
            // is dismissed.
            Cancel();
            if (secondButtonAction != null) {
                secondButtonAction();
            }
        });
    }
}
