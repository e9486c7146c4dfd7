using System;
using UnityEngine;

/// <summary>
/// Asks the player to log in: its button starts a new Kakao sign-in in front of the current
/// store. The close button is hidden when login is mandatory.
/// </summary>
public class LoginPopup : IngamePopup
{
    public UIButton loginButton;

    private Action onLoggedIn;

    public static void ShowPopup(Action onLoggedIn, bool loginMandatory)
    {
        LoginPopup popup = (LoginPopup)PrefabLibrary.GetPreloadedPopup(typeof(LoginPopup));
        popup.onLoggedIn = onLoggedIn;
        if (popup.CloseButton != null)
        {
            NGUITools.SetActive(popup.CloseButton.gameObject, !loginMandatory);
        }
        EventDelegate.Set(popup.loginButton.onClick, popup.Login);
        popup.StartAnimation();
    }

    private void Login()
    {
        The.paymentService = Integration.AddKakao(The.paymentService);
        The.paymentService.Init(GlobalSetup.deviceID);
        Close();
        if (onLoggedIn != null)
        {
            onLoggedIn();
        }
    }
}
