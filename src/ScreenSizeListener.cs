/*
 * Polls Screen.width and Screen.height every frame and calls onScreenSizeChanged whenever either
 * differs from the last values seen. The static helpers test for a width-to-height ratio of at
 * least 1.5 and whether the screen is as wide as a popup's minimum wide-screen width.
 */
using System;
using UnityEngine;

public class ScreenSizeListener : MonoBehaviour
{
    public Action onScreenSizeChanged;
    /// <summary>
    /// Both start at 0, so the first check fires the callback once for any nonzero screen size.
    /// </summary>
    int width;
    int height;

    public static bool IsWide()
    {
        // 1920x1080 gives 1920 >= 1620, which is true; 1024x768 gives 1024 >= 1152, which is
        // false.
        return Screen.width >= Screen.height * 1.5f;
    }

    public static bool Fits(IngamePopupGeneral popup)
    {
        return Screen.width >= popup.minWideScreenWidth;
    }

    public void CheckScreenSize()
    {
        if (width != Screen.width || height != Screen.height)
        {
            width = Screen.width;
            height = Screen.height;
            if (onScreenSizeChanged != null)
            {
                onScreenSizeChanged();
            }
        }
    }

    void Update()
    {
        CheckScreenSize();
    }
}
