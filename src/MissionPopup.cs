/*
 * Shows the level's mission and closes itself after closeTimeout milliseconds. ShowPopup skips it
 * while a win, lose or life-lost popup is open, and runs onClose at once when the prefab is
 * missing. SetLevel calls Init, which fills the win-condition panel, the text, the stars and the
 * unit picture. The panel's own animation starts after the popup's opening animation.
 */
using UnityEngine;

public class MissionPopup : IngamePopup
{
	public UILabel text;

	public UILabel levelName;

	public UI2DSprite unitTexture;

	public StarsWidget starsWidget;

	public WinConditionPanel winConditionPanel;

	public GameObject noWinConditionPanel;

	private LevelConfigAbstract currentLevel;

	/// <summary>
	/// In milliseconds; a bot run sets it to 800, and it stays 800 on this reused instance.
	/// </summary>
	public int closeTimeout = 3000;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(MissionPopup));
	}

	public static bool WinLosePopupsShown()
	{
		// Only exact types count; subclasses of these popups do not match.
		foreach (IngamePopup item in popups)
		{
			if (item.GetType() == typeof(WinLevelPopup))
			{
				return true;
			}
			if (item.GetType() == typeof(LoseLevelPopup))
			{
				return true;
			}
			if (item.GetType() == typeof(LiveLostPopup))
			{
				return true;
			}
		}
		return false;
	}

	public static void ShowPopup(LevelConfigAbstract level, System.Action onClose = null)
	{
		if (!WinLosePopupsShown())
		{
			if (PopupExists())
			{
				MissionPopup missionPopup = PrefabLibrary.GetPreloadedPopup(typeof(MissionPopup)) as MissionPopup;
				missionPopup.SetLevel(level);
				missionPopup.onClose = onClose;
				missionPopup.StartAnimation();
			}
			else if (onClose != null)
			{
				onClose();
			}
		}
		else
		{
			Debug.LogWarning("Mission popup not shown - already won/lost");
		}
	}

	public void SetText(string targetText)
	{
		if (levelName != null)
		{
			levelName.text = string.Format(Localization.Get("LevelName"), currentLevel.IndexTotal);
		}
		if (text != null)
		{
			text.text = targetText;
		}
		if (GlobalSetup.bot)
		{
			closeTimeout = 800;
		}
		// Each SetText call schedules its own auto close.
		UIUtils.SetTimeout(Close, closeTimeout, "MissionPopupAutoClose");
	}

	public void SetLevel(LevelConfigAbstract level)
	{
		currentLevel = level;
		Init();
	}

	private void Init()
	{
		if (WinConditionPanel.WinConditionPanelExists(winConditionPanel, noWinConditionPanel))
		{
			winConditionPanel.SetCurrentLevel(currentLevel);
			winConditionPanel.SetCloseAction(Close);
		}
		SetText(currentLevel.GetShortTargetText());
		// The early return also skips the unit picture when there is no stars widget.
		if (starsWidget == null)
		{
			return;
		}
		// The current game score is cast to int for the stars widget.
		starsWidget.SetLevelConfig(currentLevel, (int)The.gameLogicAbstract.score, false);
		if (unitTexture != null)
		{
			MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}

	protected override void AfterStartAnimation()
	{
		if (winConditionPanel != null)
		{
			winConditionPanel.StartAnimation();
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
}
