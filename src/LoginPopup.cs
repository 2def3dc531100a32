using System;

public class LoginPopup : IngamePopup
{
    public static void ShowPopup(Action onClose = null)
    {
        LoginPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LoginPopup)) as LoginPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
