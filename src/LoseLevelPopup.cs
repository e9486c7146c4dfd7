/*
 * Shows the level-failed screen with replay and to-map buttons. ShowPopup stores onClose and the
 * lose condition before SetLevel, because Init reads that condition for the failed-mission text.
 * Each Init also raises a per-level failure count in PlayerPrefs and sends a "Failed" event hit,
 * so every showing counts as one failure. Without the prefab, it runs onClose or else replays the
 * level.
 */
using System;
using UnityEngine;

public class LoseLevelPopup : IngamePopup
{
	internal LevelConfigAbstract currentLevel;

	public UIButton PlayButton;

	public UIButton ToMapButton;

	public UIButton CrossToMapButton;

	public UI2DSprite unitTexture;

	public UILabel levelLabel;

	public UILabel levelLabelNumber;

	public UILabel failedMissionLabel;

	private LostCondition lostCondition;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(LoseLevelPopup));
	}

	public static void ShowPopup(LostCondition lostCondition, System.Action onClose = null)
	{
		Debug.Log("Should be called only from LiveLostPopup:" + lostCondition);
		if (PopupExists())
		{
			Debug.Log("LoseLevelPopup.ShowPopup:" + lostCondition);
			LoseLevelPopup loseLevelPopup = PrefabLibrary.GetPreloadedPopup(typeof(LoseLevelPopup)) as LoseLevelPopup;
			loseLevelPopup.onClose = onClose;
			// This must come before SetLevel, which calls Init and reads lostCondition.
			loseLevelPopup.SetLoseCondition(lostCondition);
			loseLevelPopup.CheckPausePopups();
			loseLevelPopup.SetLevel(The.levelAbstract);
			loseLevelPopup.StartAnimation();
		}
		else
		{
			Debug.Log("LoseLevelPopup - No exists. Condition: " + lostCondition);
			if (onClose != null)
			{
				onClose();
				return;
			}
			Debug.LogError("No action for losePopup!");
			The.scenesLogic.Replay();
		}
	}

	private void CheckPausePopups()
	{
		LevelPausePopup.CloseInstance();
	}

	public void SetLevel(LevelConfigAbstract levelConfig)
	{
		currentLevel = levelConfig;
		Init();
		if (unitTexture != null && currentLevel != null)
		{
			MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}

	public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
	{
		VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
		TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.tweenFactor = 0f;
			tween.PlayForward();
			tween.enabled = true;
		}
	}

	private void Init()
	{
		// The counter key uses The.levelAbstract's index, which ShowPopup also passes as
		// currentLevel. Level 12 uses "level12failed", read as 0 when unset, so the first failure
		// stores 1.
		int indexTotal = The.levelAbstract.IndexTotal;
		PlayerPrefs.SetInt("level" + indexTotal + "failed", PlayerPrefs.GetInt("level" + indexTotal + "failed") + 1);
		ZenmerexHelper.SendEventHit("Levels", indexTotal.ToString(), "Failed");
		if (levelLabel != null)
		{
			levelLabel.text = string.Format(Localization.Get("LevelFailed"), currentLevel.IndexTotal);
		}
		if (levelLabelNumber != null)
		{
			levelLabelNumber.text = currentLevel.IndexTotal.ToString();
		}
		if (failedMissionLabel != null)
		{
			failedMissionLabel.text = currentLevel.GetLostTargetText(lostCondition);
		}
		if (ToMapButton != null)
		{
			EventDelegate.Set(ToMapButton.onClick, QuitGame);
		}
		// PlayButton is wired without a null check, unlike the optional ToMapButton.
		EventDelegate.Set(PlayButton.onClick, Replay);
	}

	/// <summary>
	/// Both button handlers cancel the popup first, then hand control to the scene logic.
	/// </summary>
	private void QuitGame()
	{
		Cancel();
		The.scenesLogic.QuitGame();
	}

	private void Replay()
	{
		Cancel();
		The.scenesLogic.Replay();
	}

	protected override void AfterStartAnimation()
	{
		if (ZenmerexHelper.ShowAdsNow())
		{
			// The ad check runs again after 1.5 s, when the timeout fires, before a fullscreen ad
			// is shown.
			UIUtils.SetTimeout(delegate
			{
				if (ZenmerexHelper.NeedShowFullscreenAd())
				{
					ZenmerexHelper.ShowFullscreenAd(3f);
				}
			}, 1500, "LoseLevelShowFullscreenAd");
		}
	}

	public void SetLoseCondition(LostCondition newlostCondition)
	{
		lostCondition = newlostCondition;
	}
}
