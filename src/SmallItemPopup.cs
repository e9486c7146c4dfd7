/*
 * Shows one item sprite with a header, a description, an optional confirm button and a close
 * button. SetItem fills whichever of the prefab's parts are present, moves a lone header into the
 * description, and hides unused parts. The ShowPopup overloads all lead to one that shows the
 * preloaded popup, or falls back to ConfirmPopup when the prefab is missing.
 */
using System;
using UnityEngine;

public class SmallItemPopup:IngamePopup
{
    public UILabel PopupName;
    public UILabel PopupDescr;
    public UISprite PopupItem;
    public UIButton ConfirmButton;
    public UILabel ConfirmLabel;
    public UILabel CancelLabel;
    public UIButton CancelButton;
    public UIGrid ButtonGrid;
    public PanelHeader HeaderPanel;

    public void SetItem(string spriteName, string popupHeader, string popupDescr, string closeLabel, string confirmLabel, Action confirmAction)
    {

        // MakePixelPerfect sizes the sprite to the new image's native dimensions.
        PopupItem.spriteName = spriteName;
        PopupItem.MakePixelPerfect();

        // A header with no description is shown as the description, and the header row is hidden.
        // For example, header "Reward" with an empty description gives an empty header and
        // "Reward" below.
        if (string.IsNullOrEmpty(popupDescr) && !string.IsNullOrEmpty(popupHeader))
        {
            popupDescr = popupHeader;
            popupHeader = string.Empty;
        }

        // An empty close label falls back to the localized Close text.
        if (string.IsNullOrEmpty(closeLabel))
        {
            closeLabel = Localization.Get("Close");
        }

        // With no header left, the header panel and name label are hidden; otherwise both are
        // shown.
        if (string.IsNullOrEmpty(popupHeader))
        {
            if (HeaderPanel != null)
            {
                NGUITools.SetActive(HeaderPanel.gameObject, false);
            }
            if (PopupName != null) NGUITools.SetActive(PopupName.gameObject, false);
        }
        else
        {
            if (HeaderPanel != null) NGUITools.SetActive(HeaderPanel.gameObject, true);
            if (PopupName != null) NGUITools.SetActive(PopupName.gameObject, true);
        }

        if (PopupName != null) PopupName.text = popupHeader;

        if (PopupDescr != null) PopupDescr.text = popupDescr;

        if (ConfirmButton != null)
        {
            // The confirm button appears only when both a label and an action are given. Clicking
            // it cancels the popup before running the action.
            if (!string.IsNullOrEmpty(confirmLabel) && confirmAction != null)
            {
                NGUITools.SetActive(ConfirmButton.gameObject, true);
                ConfirmLabel.text = confirmLabel;
                EventDelegate.Set(ConfirmButton.onClick, delegate()
                                                       {                                                     
                                                           Cancel(); 
                                                           if (confirmAction != null) confirmAction();
                                                       });
            }
            else
            {
                NGUITools.SetActive(ConfirmButton.gameObject, false);
            }
        }

        if (CancelLabel != null)
        {           
            CancelLabel.text = closeLabel;
        }

        // Re-lays out the buttons, since the confirm button may just have been hidden or shown.
        if (ButtonGrid != null) ButtonGrid.Reposition();
    }

    /// <summary>
    /// Turns the icon into a normal-size sprite name and uses the header-only form.
    /// </summary>
    public static void ShowPopup(Icons icon, string headerText, Action onClose = null)
    {
        ShowPopup(IconsHelper.Get(icon, IconSize.Normal), headerText, onClose);
     }

    /// <summary>
    /// Header-only form: the empty description makes SetItem move the header into the description
    /// slot, and no confirm button is shown.
    /// </summary>
    public static void ShowPopup(string spriteName, string headerText, Action onClose = null)
    {
        ShowPopup(spriteName, headerText, string.Empty, string.Empty, null, Localization.Get("Close"), onClose);
    }

    /// <summary>
    /// Without the prefab, ConfirmPopup gets the description if there is one, else the header, plus
    /// the same confirm label, action and onClose. The sprite and close label are dropped.
    /// </summary>
    public static void ShowPopup(string spriteName, string headerText, string popupDescr, string confirmLabel = "", Action confirmAction = null, string closeLabel = "", Action onClose = null)
    {
        if (PrefabLibrary.PopupExists(typeof(SmallItemPopup)))
        {
            SmallItemPopup smallItemPopup = PrefabLibrary.GetPreloadedPopup(typeof(SmallItemPopup)) as SmallItemPopup;
            smallItemPopup.SetItem(spriteName, headerText, popupDescr, closeLabel, confirmLabel, confirmAction);
            smallItemPopup.onClose = onClose;
            smallItemPopup.StartAnimation();
        }
        else
        {
            Debug.LogError("SmallItemPopup not found! Showing simple popup!");
            if (string.IsNullOrEmpty(popupDescr))
            {
                ConfirmPopup.ShowPopup(headerText, confirmLabel, confirmAction, onClose);
            }
            else
            {
                ConfirmPopup.ShowPopup(popupDescr, confirmLabel, confirmAction, onClose);
            }
            
        }
    }
}
