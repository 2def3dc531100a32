/*
 * Binds a supplied action to the share button's click, replacing earlier handlers; does nothing
 * when no button is assigned.
 */
using System;
using UnityEngine;

public class ShareButtons : MonoBehaviour
{
    public UIButton shareButton;

    public void SyncShareButton(Action shareAction)
    {
        if (shareButton != null)
        {
            EventDelegate.Set(shareButton.onClick, () => shareAction());
        }
    }
}
