/*
 * Shows the preloaded difficulty popup for a level; any difficulty button loads the kept level
 * through The.scenesLogic and closes the popup.
 */
using System;
using UnityEngine;

/// <summary>
/// One button per difficulty; choosing one loads the level.
/// </summary>
public class DifficultySelectorPopup : IngamePopup
{
    public UIButton buttonTemplate;

    private LevelConfigAbstract level;

    public static void ShowPopup(LevelConfigAbstract level, Action onClose)
    {
        DifficultySelectorPopup popup = (DifficultySelectorPopup)PrefabLibrary.GetPreloadedPopup(typeof(DifficultySelectorPopup));
        // The popup is shared, so each ShowPopup replaces the level that Choose loads.
        popup.level = level;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualAwake()
    {
        // Adds one button per DifficultyLevel value, each calling Choose.
        UIUtils.AddEnumButtons<DifficultyLevel>(buttonTemplate, Choose);
    }

    private void Choose(DifficultyLevel chosen)
    {
        The.scenesLogic.LoadLevel(level);
        Close();
    }
}
