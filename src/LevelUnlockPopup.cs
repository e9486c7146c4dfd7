/*
 * Shows why a level is still locked, through a set of optional requirement buttons that each sync
 * themselves to the level config. ShowPopup decides from the level's unlock state whether the
 * popup is needed; forced shows it anyway. It stores onCheckBuy and onClose on the reused
 * preloaded popup. Once the state leaves the locked states, UpdateRubiesAndFriends cancels the
 * popup and runs onCheckBuy so the caller can check the level again.
 */
using System;
using UnityEngine;

public class LevelUnlockPopup : IngamePopup
{
    LevelConfigAbstract currentLevelConfig;
    /// <summary>
    /// Run right after the popup is cancelled, once the level no longer counts as locked.
    /// </summary>
    private Action onCheckBuy;
    /// <summary>
    /// Each requirement button is optional in the prefab; null ones are skipped when syncing.
    /// </summary>
    public LevelRequirementsButtonVip buttonVip;
    public LevelRequirementsButtonKeys buttonKeys;
    public LevelRequirementsButtonArtifact buttonArtifact;
    public LevelRequirementsButtonStars buttonStars;
    public LevelRequirementsButtonTime buttonTime;
    public LevelRequirementsButtonFriends buttonFriends;
    public LevelRequirementsButtonRuby buttonRuby;
    /// <summary>
    /// Locked or requirements not met: refresh the buttons. Any other state: cancel the popup and
    /// run the recheck.
    /// </summary>
    private void UpdateRubiesAndFriends()
    {
	    UnlockState levelUnlockState = ProgressLogic.GetLevelUnlockState(currentLevelConfig);
        if ((levelUnlockState == UnlockState.RequirementsNotMet) || (levelUnlockState == UnlockState.Locked))
        {
            SetTextes();
        }
        else
        {
            ClosePopupAndRecheck();
        }
    
	}

    private void SetTextes()
    {       
        if (buttonRuby!=null)
        {
            buttonRuby.Sync(currentLevelConfig);
        }
        if (buttonFriends!=null)
        {
            buttonFriends.Sync(currentLevelConfig);
        }
        if (buttonStars!=null)
        {
            buttonStars.Sync(currentLevelConfig);
        }
        if (buttonTime!=null)
        {
            buttonTime.Sync(currentLevelConfig);
        }
        if (buttonKeys!=null)
        {
            buttonKeys.Sync(currentLevelConfig);
        }
        if (buttonArtifact != null)
        {
            buttonArtifact.Sync(currentLevelConfig);
        }
        if (buttonVip != null)
        {
            buttonVip.Sync(currentLevelConfig);
        }
	}

    /// <summary>
    /// Cancel comes before the callback, so onCheckBuy runs with this popup already cancelled.
    /// </summary>
    private void ClosePopupAndRecheck()
    {
        Cancel();
        if (onCheckBuy != null)
        {
            onCheckBuy();
        }
    }

    /// <summary>
    /// Syncs the buttons at once, so their texts are current before the popup animates in.
    /// </summary>
    internal void SetLevel(LevelConfigAbstract newCurrentLevelConfig)
    {
        currentLevelConfig = newCurrentLevelConfig;
        SetTextes();
    }

    /// <summary>
    /// Sets the unit image at small size. If the image carries a TweenPosition, the tween is reset
    /// to its start and played forward.
    /// </summary>
    public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        TweenPosition tween = unitTexture.GetComponent<TweenPosition>();

        if (tween != null)
        {
            tween.tweenFactor = 0;
            tween.PlayForward();
            tween.enabled = true;
        }
    }

    private void InitButtons()
    {
        
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(LevelUnlockPopup));
    }

    /// <summary>
    /// Shows the popup when MustShowLockedPopup holds or forced is set; both branches set it up the
    /// same way. Without the prefab nothing is shown, and only a warning or log records which case
    /// applied.
    /// </summary>
    public static void ShowPopup(LevelConfigAbstract currentLevelConfig, Action onCheckBuy, Action onClose, bool forced=false)
    {
        if (PopupExists())
        {
            if (MustShowLockedPopup(currentLevelConfig))
            {
		        Debug.Log("Show level locked Popup for level:" + currentLevelConfig);
		        LevelUnlockPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (LevelUnlockPopup)) as LevelUnlockPopup;
		        popup.SetLevel(currentLevelConfig);
		        popup.onCheckBuy = onCheckBuy;
		        popup.onClose = onClose;
		        popup.InitButtons();
		        popup.StartAnimation();
            }
            else if (forced)
            {
                Debug.Log("Forced: Show campaitn locked Popup for campaign:" + currentLevelConfig);
                LevelUnlockPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LevelUnlockPopup)) as LevelUnlockPopup;
                popup.SetLevel(currentLevelConfig);
                popup.onCheckBuy = onCheckBuy;
                popup.onClose = onClose;
                popup.InitButtons();
                popup.StartAnimation();
            }
            else
            {
                Debug.Log("Level already fits level requirements! How did i get there?");
            }
        }
        else
        {
            if (MustShowLockedPopup(currentLevelConfig))
            {
                Debug.LogWarning("No popup found for unlocking level:" + currentLevelConfig); 
            }
            else if (forced)
            {
                Debug.LogWarning("No popup found for forced unlocking level:" + currentLevelConfig);
            }
            else
            {
                Debug.Log("Level already fits level requirements! How did i get there?"); 
            }
        }
    }

    /// <summary>
    /// True only for RequirementsNotMet and Locked. The unlocked states, RequirementsMet and any
    /// unknown value give false, so RequirementsMet, the one state LevelUnlockFitsPopup shows for,
    /// is false here.
    /// </summary>
    internal static bool MustShowLockedPopup(LevelConfigAbstract currentLevelConfig)
    {
        UnlockState levelUnlockState = ProgressLogic.GetLevelUnlockState(currentLevelConfig);
        switch (levelUnlockState)
        {
            case UnlockState.Unlocked:
                return false; 
            case UnlockState.RequirementsMetUnlocked:
                return false;
            case UnlockState.RequirementsMet:
                return false;
            case UnlockState.RequirementsNotMet:
                return true;
            case UnlockState.Locked:
                return true;
            default:
                return false;
        }

    }   
}
