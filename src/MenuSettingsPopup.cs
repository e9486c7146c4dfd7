/*
 * Opens the menu settings popup when its prefab exists, otherwise falls back to the base settings
 * popup and then to the language picker, passing onClose along every path.
 */
using UnityEngine;

public class MenuSettingsPopup : SettingsPopup
{
	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(MenuSettingsPopup));
	}

	public static new void ShowPopup(System.Action onClose = null)
	{
		if (PopupExists())
		{
			SettingsPopup settingsPopup = PrefabLibrary.GetPreloadedPopup(typeof(MenuSettingsPopup)) as MenuSettingsPopup;
			settingsPopup.Init();
			settingsPopup.onClose = onClose;
			settingsPopup.StartAnimation();
		}
		else if (SettingsPopup.PopupExists())
		{
			SettingsPopup.ShowPopup(onClose);
		}
		else
		{
			Debug.Log("Popup not exists! MenuSettingsPopup");
			LanguagePickerPopup.ShowPopup(onClose);
		}
	}
}
