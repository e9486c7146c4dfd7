/*
 * Offers to unlock a level whose requirements are met. Pressing unlock cancels the popup, marks
 * the level unlocked in its campaign progress, and opens the difficulty selector, which receives
 * the popup's onClose. Without the popup prefab, the same unlock and selector happen at once.
 */
using System;
using UnityEngine;

public class LevelUnlockFitsPopup : IngamePopup
{
    public UIButton unlockButton;
    /// <summary>
    /// Set by SetLevel before the popup is shown and read by UnlockLevel.
    /// </summary>
    LevelConfigAbstract currentLevelConfig;
    
    internal void SetLevel(LevelConfigAbstract newCurrentLevelConfig)
    {
        currentLevelConfig = newCurrentLevelConfig;
        // EventDelegate.Set replaces any earlier handler, so reusing the preloaded popup does not
        // stack click handlers.
        EventDelegate.Set(unlockButton.onClick, UnlockLevel);
    }

    /// <summary>
    /// Cancel runs first; the caller's onClose is then handed to the difficulty selector rather
    /// than fired here.
    /// </summary>
    private void UnlockLevel()
    {
        this.Cancel();
        LevelUnlockFitsPopup.UnlockLevelStatic(currentLevelConfig, onClose);
    }


    static void UnlockLevelStatic(LevelConfigAbstract currentLevelConfig, System.Action onClose)
    {
        // Unlocks by the level's index within its own campaign's progress.
        The.progress.GetCampaignProgress(currentLevelConfig.Campaign).UnlockLevel(currentLevelConfig.Index);
	    DifficultySelectorPopup.ShowPopup(currentLevelConfig, onClose);
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(LevelUnlockFitsPopup));      
    }

    public static void ShowPopup(LevelConfigAbstract currentLevelConfig, Action onClose)
    {
         if (PopupExists())
         {
             Debug.Log("Show level locked fits Popup for level:" + currentLevelConfig);
             if (!MustShowUnLockedPopup(currentLevelConfig))
             {
                 Debug.LogError("Dont need to show popup!");
             }
            
             LevelUnlockFitsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (LevelUnlockFitsPopup)) as LevelUnlockFitsPopup;
             popup.SetLevel(currentLevelConfig);
             popup.onClose = onClose;
             popup.StartAnimation();
         }
         else
         {
             UnlockLevelStatic(currentLevelConfig, onClose);
         }
    }

    /// <summary>
    /// Only RequirementsMet returns true; every other state, including unknown values, gives false.
    /// </summary>
    private static bool MustShowUnLockedPopup(LevelConfigAbstract currentLevelConfig)
    {
        UnlockState levelUnlockState = ProgressLogic.GetLevelUnlockState(currentLevelConfig);
        switch (levelUnlockState)
        {
            case UnlockState.Unlocked:
                return false; 
            case UnlockState.RequirementsMetUnlocked:
                return false;
            case UnlockState.RequirementsNotMet:
                return false;
            case UnlockState.Locked:
                return false;
            case UnlockState.RequirementsMet:
                return true;
            default:
                return false;
        }

    }   
}
