/*
 * Login popup: ShowPopup opens the preloaded instance with an optional close callback, and the
 * button closes it and then switches the payment system to Facebook.
 */
using System;

public class LoginPopup : IngamePopup
{
    public UIButton loginButton;

    public static void ShowPopup(Action onClose = null)
    {
        LoginPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LoginPopup)) as LoginPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualStart()
    {
        EventDelegate.Set(loginButton.onClick, () =>
        {
            Close();
            Integration.SwitchPaymentSystem(PartnerKind.Facebook);
        });
    }
}
