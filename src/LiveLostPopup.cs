/*
 * Shows the life lost after a failed level. It animates "-1", or "-0" with unlimited lives, and
 * closes itself on a timer, after which its onClose opens LoseLevelPopup. The one-argument
 * ShowPopup picks what the lose popup does next: Replay when lives are left and the loss was not
 * manual, otherwise QuitGame. A caller's onClose replaces that choice.
 */
using System;
using UnityEngine;

public class LiveLostPopup : IngamePopup
{
	public UILabel livesLabel;
	public UILabel minusLiveAnim;
	public UILabel loseTextLabel;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(LiveLostPopup));
	}

	public static void ShowPopup(LostCondition lostCondition, int lives, bool premium, System.Action onClose)
	{
		if (!PopupExists())
		{
			// Without the prefab, onClose still runs at once, so the lose flow goes on.
			Debug.LogError("LiveLostPopup is null, while losing: " + lostCondition + " - Lives: " + lives + " VIP:" + premium);
			if (onClose != null)
			{
				onClose();
			}
		}
		else
		{
			LiveLostPopup liveLostPopup = PrefabLibrary.GetPreloadedPopup(typeof(LiveLostPopup)) as LiveLostPopup;
			liveLostPopup.SetLivesLeft(lostCondition, lives, premium);
			liveLostPopup.onClose = onClose;
			// Any open pause popup is closed before this one animates in.
			liveLostPopup.CheckPausePopups();
			liveLostPopup.StartAnimation();
		}
	}

	private void CheckPausePopups()
	{
		LevelPausePopup.CloseInstance();
	}

	/// <summary>
	/// Base timing: the minus tween lasts 2 s and starts at 700 ms, and the popup closes at 2000 ms
	/// (800 ms for a bot). A lose text adds 0.7 s to each, giving 2.7 s, 1400 ms and 2700 ms (1500
	/// ms for a bot).
	/// </summary>
	internal void SetLivesLeft(LostCondition lostCondition, int lives, bool premium)
	{
		minusLiveAnim.alpha = 0f;
		float minusDuration = 2f;
		int minusMillis = 700;
		int millis = 2000;
		if (GlobalSetup.bot)
		{
			millis = 800;
		}
		if (loseTextLabel != null)
		{
			loseTextLabel.text = Localization.Get(lostCondition.ToString());
			minusDuration += 0.7f;
			minusMillis += 700;
			millis += 700;
		}
		if (!premium)
		{
			minusLiveAnim.text = "-1";
			// The label first shows the count before the loss, then the timeout lowers it; for
			// example, lives 4 shows 5, then 4.
			livesLabel.text = string.Format(Localization.Get("LivesLeftSimple"), lives + 1);
			UIUtils.SetTimeout(delegate
			{
				// The labels are checked again because the popup may be gone by the time the
				// timeout fires.
				if (livesLabel != null)
				{
					livesLabel.text = string.Format(Localization.Get("LivesLeftSimple"), lives);
				}
				if (minusLiveAnim != null)
				{
					// The "-1" fades in over a third of its move time while it slides to (-48,
					// 60).
					TweenAlpha.Begin(minusLiveAnim.gameObject, minusDuration / 3f, 1f);
					TweenPosition.Begin(minusLiveAnim.gameObject, minusDuration, new Vector2(-48f, 60f));
				}
			}, minusMillis, "LiveLostAnimation1");
		}
		else
		{
			minusLiveAnim.text = "-0";
			livesLabel.text = string.Format(Localization.Get("LivesLeftSimple"), '∞');
			UIUtils.SetTimeout(delegate
			{
				if (minusLiveAnim != null)
				{
					TweenAlpha.Begin(minusLiveAnim.gameObject, minusDuration / 3f, 1f);
					TweenPosition.Begin(minusLiveAnim.gameObject, minusDuration, new Vector2(-48f, 60f));
				}
			}, minusMillis, "LiveLostAnimation1Simple");
		}
		// The auto close is what ends this popup and hands control to onClose.
		UIUtils.SetTimeout(Close, millis, "LiveLostAnimationAutoClose");
	}

	public static void ShowPopup(LostCondition lostCondition, System.Action onClose = null)
	{
		int lives = Wealth.Get(WealthType.LIVES);
		if (onClose == null)
		{
			if (Wealth.IsLivesOk() && lostCondition != LostCondition.ManualLost)
			{
				ShowPopup(lostCondition, lives, Wealth.IsUnlimitedLives(), delegate
				{
					LoseLevelPopup.ShowPopup(lostCondition, The.scenesLogic.Replay);
				});
			}
			else
			{
				ShowPopup(lostCondition, lives, Wealth.IsUnlimitedLives(), delegate
				{
					LoseLevelPopup.ShowPopup(lostCondition, The.scenesLogic.QuitGame);
				});
			}
		}
		else
		{
			ShowPopup(lostCondition, lives, Wealth.IsUnlimitedLives(), delegate
			{
				LoseLevelPopup.ShowPopup(lostCondition, onClose);
			});
		}
	}
}
