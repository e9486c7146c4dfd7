/*
 * Shows the settings popup from a reused preloaded instance. Init sets the toggle from the stored
 * notification setting and wires the toggle and the language button, then the popup animates in.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings: notifications on or off, and the language.
/// </summary>
public class SettingsPopup : IngamePopup
{
    public UIToggle notifications;
    public UIButton languageButton;

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(SettingsPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        SettingsPopup popup = (SettingsPopup)PrefabLibrary.GetPreloadedPopup(typeof(SettingsPopup));
        popup.Init();
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    public void Init()
    {
        if (notifications != null)
        {
            notifications.value = GlobalLogic.NotificationsEnabled();
            // Set replaces any earlier handler, so calling Init again on the reused popup leaves
            // one handler; the toggle's bool is stored as 1 or 0.
            EventDelegate.Set(notifications.onChange, delegate { GlobalLogic.SetEnableNotifications(notifications.value ? 1 : 0); });
        }
        if (languageButton != null)
        {
            EventDelegate.Set(languageButton.onClick, delegate { LanguagePickerPopup.ShowPopup(null); });
        }
    }
}
