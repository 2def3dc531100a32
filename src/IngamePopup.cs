/*
 * A popup base that wires an optional close button to Close and gives it auto focus when no focus
 * was chosen in code.
 */
using UnityEngine;

public abstract class IngamePopup : IngamePopupGeneral
{
    public UIButton CloseButton;

    protected override void Prepare()
    {
        if (CloseButton != null)
        {
            // NGUI's EventDelegate.Set replaces any earlier onClick handlers.
            EventDelegate.Set(CloseButton.onClick, Close);
        }
    }

    protected override void SetDefaultAutoFocus()
    {
        if (CloseButton != null)
        {
            SetAutoFocusButton(CloseButton.gameObject);
        }
    }

    public void SetAutoFocusButton(GameObject button)
    {
        AutoFocusButton.Set(button);
    }
}
