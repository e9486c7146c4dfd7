using System;
using UnityEngine;

/// <summary>
/// A message with an optional button that runs an action and then closes the popup.
/// </summary>
public class ConfirmPopup : IngamePopup
{
    public UILabel text;
    public UIButton button;
    public UILabel buttonLabel;

    /// <summary>
    /// The button shows only when both its text and its action are given.
    /// </summary>
    public static void ShowPopup(string text, string buttonText = "", Action buttonAction = null, Action onClose = null)
    {
        ConfirmPopup popup = (ConfirmPopup)PrefabLibrary.GetPreloadedPopup(typeof(ConfirmPopup));
        popup.text.text = text;
        bool hasButton = !string.IsNullOrEmpty(buttonText) && buttonAction != null;
        NGUITools.SetActive(popup.button.gameObject, hasButton);
        if (hasButton)
        {
            popup.buttonLabel.text = buttonText;
            EventDelegate.Set(popup.button.onClick, delegate
            {
                buttonAction();
                popup.Close();
            });
        }
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
