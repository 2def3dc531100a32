/*
 * General message popup with an icon, an optional header, body text and up to two action buttons.
 * Both ShowPopup overloads end in the full one, which reuses the preloaded instance, fills
 * whichever widgets are assigned, and starts the animation. If the popup prefab is missing, it
 * logs a warning and calls onClose at once. A button appears only when it has both a caption and
 * an action, and clicking it closes the popup before running the action.
 */
using System;
using UnityEngine;

public class SmallItemPopup : IngamePopup
{
    public UISprite icon;
    public UILabel header;
    public UILabel text;
    public UIButton firstButton;
    public UILabel firstLabel;
    public UIButton secondButton;
    public UILabel secondLabel;

    /// <summary>
    /// Resolves a normal-size icon name and shows the message with no title and no buttons.
    /// </summary>
    public static void ShowPopup(Icons iconKind, string message, Action onClose = null)
    {
        ShowPopup(IconsHelper.Get(iconKind, IconSize.Normal), string.Empty, message, null, null, null, null, onClose);
    }

    public static void ShowPopup(string iconName, string title, string body, string firstText, Action firstAction, string secondText, Action secondAction, Action onClose = null)
    {
        // Calling onClose right away lets callers continue their flow, such as the continuation
        // passed to RewardHelper.ShowPopup, even without the prefab.
        if (!PopupManager.PopupExists(typeof(SmallItemPopup)))
        {
            Debug.LogWarning("Popup not found: SmallItemPopup: " + title + " " + body);
            if (onClose != null)
            {
                onClose();
            }
            return;
        }
        SmallItemPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SmallItemPopup)) as SmallItemPopup;
        popup.onClose = onClose;
        if (popup.icon != null)
        {
            popup.icon.spriteName = iconName;
        }
        if (popup.header != null)
        {
            popup.header.text = title;
        }
        // Unlike icon and header, text is not null-checked, so the prefab must assign it.
        popup.text.text = body;
        popup.SetButton(popup.firstButton, popup.firstLabel, firstText, firstAction);
        popup.SetButton(popup.secondButton, popup.secondLabel, secondText, secondAction);
        popup.StartAnimation();
    }

    void SetButton(UIButton button, UILabel label, string caption, Action action)
    {
        if (button == null)
        {
            return;
        }
        // A caption without an action, or an action without a caption, hides the button.
        bool show = !string.IsNullOrEmpty(caption) && action != null;
        NGUITools.SetActiveSelf(button.gameObject, show);
        if (show)
        {
            if (label != null)
            {
                label.text = caption;
            }
            // Close runs first and then the action.
            EventDelegate.Set(button.onClick, () =>
            {
                Close();
                action();
            });
        }
    }
}
