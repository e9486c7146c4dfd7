/*
 * Popup with a header and an optional second button. ShowPopup uses the preloaded prefab when it
 * exists, and otherwise shows ConfirmPopup with the same three arguments. Each Init either shows
 * the second button with its label and action or hides it and moves the close button to x 0.
 */
using System;
using UnityEngine;

public class BigConfirmPopup : IngamePopup {
    public UILabel Header;
    public UIButton ConfirmButton;
    public UILabel ConfirmLabel;

    internal Action secondButtonAction;
    /// <summary>
    /// The close button's local position is captured on the first Init only, so later Inits can
    /// restore it after an earlier one moved it.
    /// </summary>
    private Vector3? closeButtonPosition;

    public static void ShowPopup(string headerText) {
        // An empty text and a null action mean the popup shows no second button and moves the
        // close button to x 0.
        ShowPopup(headerText, string.Empty, null);
    }

    public static bool PopupExists() {
        return PrefabLibrary.PopupExists(typeof(BigConfirmPopup));
    }


    public static void ShowPopup(string headerText, string secondButtonText, Action secondButtonAction) {
        if (PopupExists()) {
            var popup = (BigConfirmPopup)PrefabLibrary.GetPreloadedPopup(typeof(BigConfirmPopup));
            popup.Init(headerText, secondButtonText, secondButtonAction);
            popup.StartAnimation();
        } else {
            Debug.LogError("No popup bigconfirmpopup found!");
            // fallback
            ConfirmPopup.ShowPopup(headerText, secondButtonText, secondButtonAction);
        }
    }

    internal void Init(string headerText, string secondButtonText, Action secondButtonAction) {
        Header.text = headerText;

        // The second button appears only when both text and action are given. Otherwise it is
        // hidden and the close button moves to x 0, keeping its y; it moves back when the button
        // shows again.
        if (closeButtonPosition == null) closeButtonPosition = CloseButton.transform.localPosition;
        if (string.IsNullOrEmpty(secondButtonText) || secondButtonAction == null) {
            NGUITools.SetActiveSelf(ConfirmButton.gameObject, false);
            CloseButton.transform.localPosition = new Vector2(0, CloseButton.transform.localPosition.y);
        } else {
            NGUITools.SetActiveSelf(ConfirmButton.gameObject, true);
            CloseButton.transform.localPosition = closeButtonPosition.Value;
            ConfirmLabel.text = secondButtonText;
            this.secondButtonAction = secondButtonAction;
            // Cancel runs before the action. The action is read from the field at click time, so a
            // later Init that shows the button replaces it.
            EventDelegate.Set(ConfirmButton.onClick, () => {
                Cancel();
                if (this.secondButtonAction != null) {
                    this.secondButtonAction();
                }
            });
        }
    }

}
