using System;
using UnityEngine;

/// <summary>
/// One button per language; choosing one switches the texts to it.
/// </summary>
public class LanguagePickerPopup : IngamePopup
{
    public UIButton buttonTemplate;

    public static void ShowPopup(Action onClose)
    {
        LanguagePickerPopup popup = (LanguagePickerPopup)PrefabLibrary.GetPreloadedPopup(typeof(LanguagePickerPopup));
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualAwake()
    {
        UIUtils.AddEnumButtons<Language>(buttonTemplate, Choose);
    }

    private void Choose(Language language)
    {
        Localization.language = language.ToString();
        Close();
    }
}
