/*
 * Holds the game-wide state and rules for pausing, boosters, bonuses and gifts, cheat keys,
 * dynamic difficulty and level loading, over shared static state such as The and GlobalSetup.
 * Pause and Unpause share a nesting counter, so each Pause needs a matching Unpause before the
 * game resumes. Booster counts add a saved per-spell count in The.progress to a session-only
 * temporary count kept here. Temporary boosters are spent first when boosters are consumed.
 * ShowGiftsAndBonusesPopup shows one pending item per call and passes itself as the popup
 * callback, so closing one popup leads to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalLogic
{
	/// <summary>
	/// Set by Pause and cleared by Unpause and ResetPause; this may differ from Utils.IsPaused,
	/// which Unpause checks separately.
	/// </summary>
	private static bool isPaused;

	/// <summary>
	/// Nesting depth of Pause calls; the game resumes only when Unpause brings it back to zero or
	/// below.
	/// </summary>
	private static int pauseCount;

	/// <summary>
	/// Ensures the mass gift request popup is offered at most once while it stays true; nothing
	/// shown here resets it.
	/// </summary>
	internal static bool shownMassGiftRequest;

	/// <summary>
	/// Boosters granted for the session only; they are never saved, are added to the saved count
	/// when read, and are used up before saved boosters.
	/// </summary>
	private static DictionaryFixed<SpellKind, int> TempBoosters;

	static GlobalLogic()
	{
		GlobalLogic.isPaused = false;
		GlobalLogic.pauseCount = 0;
		GlobalLogic.TempBoosters = new DictionaryFixed<SpellKind, int>();
	}

	public static void SetEnableNotifications(int enable)
	{
		Prefs.SetInt(PrefsKind.EnableNotifications, enable, false);
		Prefs.Save();
	}

	public static bool NotificationsEnabled()
	{
		return Prefs.GetInt(PrefsKind.EnableNotifications, 1, false) == 1;
	}

	/// <summary>
	/// Shows at most one item per call, in priority order: a login bonus, then a friend gift, then
	/// the mass gift request. The function passes itself as the close callback, so when the user
	/// closes a popup the next pending item appears, until nothing is left. It does nothing while
	/// auth is enabled but not ready, or while a game scene or game logic is active.
	/// </summary>
	public static void ShowGiftsAndBonusesPopup()
	{
		if (Auth.currentAuth == null && Auth.IsAuthEnabled())
		{
			UnityEngine.Debug.Log("ShowGiftsAndBonusesPopup not ready - currentAuth =null");
		}
		else if (!The.scenesLogic.IsGameScene() && The.gameLogicAbstract == null)
		{
			if (Auth.loginData == null)
			{
				UnityEngine.Debug.LogError("NULL Auth.loginData!!");
			}
			if (Auth.loginData != null && Auth.loginData.bonuses.Count > 0)
			{
				UnityEngine.Debug.Log("Found bonuses, size:" + Auth.loginData.bonuses.Count);
				foreach (BonusResponse bonus in Auth.loginData.bonuses)
				{
					UnityEngine.Debug.Log("Bonus: " + bonus);
				}
				// Bonuses are handled from the front of the list and removed after showing, so
				// each call takes the next one.
				BonusResponse bonusResponse = Auth.loginData.bonuses[0];
				RewardHelper.ShowPopup(bonusResponse, GlobalLogic.ShowGiftsAndBonusesPopup);
				GlobalLogic.ApplyBonusIfPossible(bonusResponse);
				Auth.loginData.bonuses.RemoveAt(0);
			}
			else if (Friends.GiftCount() > 0)
			{
				GiftResponse firstGift = Friends.GetFirstGift();
				// A gift already in the mailbox gets no popup, but it is still removed below so
				// the chain moves on to the next gift.
				if (!MailBox.Contains(firstGift))
				{
					GuiBase.GiftResponsePopups(firstGift, Friends.currentGifts, GlobalLogic.ShowGiftsAndBonusesPopup);
					GuiBase.UpdateResourceListeners(ResourceType.Mail, "RemoveAt0InRecheck");
				}
				Friends.RemoveFirstGift();
			}
			else if (Auth.CanGiftsBeSentNow() && !GlobalLogic.shownMassGiftRequest)
			{
				GlobalLogic.shownMassGiftRequest = true;
				SendMassGiftPopup.ShowPopup(null, GlobalLogic.ShowGiftsAndBonusesPopup);
			}
		}
	}

	/// <summary>
	/// Ruby bonuses are applied on the client only when the partner config uses local wealth. Every
	/// other reward type is always applied.
	/// </summary>
	private static void ApplyBonusIfPossible(BonusResponse bonusResponse)
	{
		if (bonusResponse.rewardType == RewardType.RUBIES)
		{
			if (The.partnerSetup.currentPartnerConfig.localWealth)
			{
				RewardHelper.Process(bonusResponse);
			}
		}
		else
		{
			RewardHelper.Process(bonusResponse);
		}
	}

	/// <summary>
	/// Fills the placeholder values for a win share message and picks an image named after the
	/// highest unlocked campaign and the star count, for example "Win/&lt;campaign&gt;_3.png" for
	/// three stars. Needs The.levelAbstract and The.gameLogicAbstract to be set.
	/// </summary>
	public static ShareObject GetShareObjectWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		DictionaryFixed<string, string> values = new DictionaryFixed<string, string>();
		values.Add("levelNumber", The.levelAbstract.IndexTotal.ToString());
		values.Add("levelScore", The.gameLogicAbstract.score.ToString());
		values.Add("difficultyLevel", Localization.Get(difficultyLevel.ToString()));
		values.Add("starCount", Utils.Multiply("*", starsCount, false));
		FriendInfo myInfo = Friends.GetMyInfo();
		if (myInfo != null)
		{
			values.Add("username", myInfo.name);
		}
		else
		{
			values.Add("username", Localization.Get("Username"));
		}
		Campaign maxUnlockedCampaign = ProgressLogic.GetMaxUnlockedCampaign();
		string imagePath = ShareFunctions.GetImageFolder() + "Win/" + maxUnlockedCampaign + "_" + starsCount + ".png";
		ShareObject shareObject = new ShareObject(ShareActionTypes.Win, imagePath, values);
		shareObject.CurrentLevelIndex = The.levelAbstract.Index;
		shareObject.CurrentLevelTotalIndex = The.levelAbstract.IndexTotal;
		UnityEngine.Debug.Log(shareObject);
		return shareObject;
	}

	public static void CheckGameKind()
	{
		if (The.gameKind == GameKind.None)
		{
			The.gameKind = GameKind.Campaign;
		}
	}

	/// <summary>
	/// Bot mode also switches fake purchases on or off, and the time scale is recomputed because
	/// GetTimeScale returns the bot speed while bot is on.
	/// </summary>
	private static void ToggleBot()
	{
		GlobalSetup.bot = !GlobalSetup.bot;
		GlobalSetup.fakePurchases = GlobalSetup.bot;
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
	}

	public static void Cheats()
	{
		// This F2 check, with all three flags true, runs before the cheats gate, so developer mode
		// can be turned on even when cheats are off.
		if (Utils.GetKeyDown(KeyCode.F2, true, true, true))
		{
			GlobalLogic.EnableDeveloper();
		}
		if (!GlobalSetup.cheats)
		{
			return;
		}
		if (Utils.GetKeyDown(KeyCode.F2, false, false, false))
		{
			GlobalLogic.ToggleBot();
		}
		if (Utils.GetKeyDown(KeyCode.F5, false, false, false))
		{
			GlobalSetup.nguiEnabled = !GlobalSetup.nguiEnabled;
		}
		if (Utils.GetKeyDown(KeyCode.F6, false, false, false))
		{
			GlobalSetup.showFps = !GlobalSetup.showFps;
		}
		// Replaces all progress with a new default save and uploads it to the server.
		if (Utils.GetKeyDown(KeyCode.Delete, true, true, true))
		{
			The.progress = The.setup.CreateDefaultSave();
			Saves.SaveProgressToServer();
		}
		if (Utils.GetKeyDown(KeyCode.KeypadPlus, false, false, false))
		{
			GlobalSetup.defaultTimeScale = Mathf.Clamp(Time.timeScale * 1.5f, 0.011f, 99f);
			Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		}
		else if (Utils.GetKeyDown(KeyCode.KeypadMinus, false, false, false))
		{
			GlobalSetup.defaultTimeScale = Mathf.Clamp(Time.timeScale / 1.5f, 0.01f, 100f);
			Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		}
		// Holding a shift key slows the game (left) or speeds it up (right), and releasing either
		// returns it to 1. The nonzero time scale check keeps this from ending a pause.
		if (Input.GetKeyDown(KeyCode.LeftShift) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(0.1f);
		}
		if (Input.GetKeyDown(KeyCode.RightShift) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(10f);
		}
		if ((Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift)) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(1f);
		}
	}

	public static bool IsPaused()
	{
		return GlobalLogic.isPaused;
	}

	/// <summary>
	/// Forces the game out of pause no matter how many Pause calls are still unmatched.
	/// </summary>
	public static void ResetPause()
	{
		GlobalLogic.pauseCount = 0;
		GlobalLogic.isPaused = false;
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
	}

	public static void Pause()
	{
		GlobalLogic.pauseCount++;
		if (GlobalLogic.pauseCount > 0)
		{
			GameLogicAbstract.Pause();
			WorldMapLogic.Pause();
			MainMenuLogic.Pause();
			// The clock stops only in a game scene whose game logic allows popups to pause it. In
			// other scenes only the logic pause flags are set.
			if (GlobalLogic.CanPopupsPauseGame())
			{
				Utils.SetTimeScale(0f);
			}
			GlobalLogic.isPaused = true;
		}
	}

	private static bool CanPopupsPauseGame()
	{
		return The.scenesLogic.IsGameScene() && The.gameLogicAbstract != null && The.gameLogicAbstract.CanPopupsPauseGame();
	}

	public static void Unpause()
	{
		GlobalLogic.pauseCount--;
		// Nested pauses resume only when the last matching Unpause arrives. The time scale is
		// restored only if it is currently paused, so a custom cheat speed is not overwritten.
		if (GlobalLogic.pauseCount <= 0)
		{
			GlobalLogic.isPaused = false;
			GameLogicAbstract.Unpause();
			WorldMapLogic.Unpause();
			MainMenuLogic.Unpause();
			if (Utils.IsPaused())
			{
				Utils.SetTimeScale(GlobalSetup.GetTimeScale());
			}
		}
	}

	public static void BuyBooster(SpellKind spellKind, int count, int boosterPrice)
	{
		// Adds to the saved count. The analytics event gets that saved total, the level (current
		// level, otherwise the highest unlocked one, otherwise 0) and the ruby balance before the
		// purchase, rebuilt by adding the price back.
		int finalAmount = GlobalLogic.AddBoosterCount(spellKind, count);
		int level = 0;
		if (The.levelAbstract != null)
		{
			level = The.levelAbstract.IndexTotal;
		}
		else
		{
			CampaignLevelIndex maxUnlockedLevelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			if (maxUnlockedLevelAndCampaign != null)
			{
				level = maxUnlockedLevelAndCampaign.GetTotalIndex();
			}
		}
		PurchaseItemStat.ReportPurchaseItem(spellKind.ToString(), level, count, finalAmount, Wealth.Get(WealthType.RUBIES) + boosterPrice, -boosterPrice, Wealth.Get(WealthType.RUBIES));
		ZenmerexHelper.SendEventHit("Booster", spellKind.ToString(), "Bought", 1);
	}

	/// <summary>
	/// Returns the saved count plus the temporary count. It also inserts zero entries for the spell
	/// into both dictionaries as a side effect, and returns 0 when no progress is loaded.
	/// </summary>
	public static int GetBoosterCount(SpellKind spellKind)
	{
		if (The.progress == null)
		{
			return 0;
		}
		if (!The.progress.Boosters.ContainsKey(spellKind))
		{
			The.progress.Boosters[spellKind] = 0;
		}
		if (!GlobalLogic.TempBoosters.ContainsKey(spellKind))
		{
			GlobalLogic.TempBoosters.Add(spellKind, 0);
		}
		return The.progress.Boosters[spellKind] + GlobalLogic.TempBoosters[spellKind];
	}

	public static bool HasTempBooster(SpellKind spellKind)
	{
		return GlobalLogic.TempBoosters.ContainsKey(spellKind) && GlobalLogic.TempBoosters[spellKind] > 0;
	}

	/// <summary>
	/// Outside the campaign-style modes, a spell becomes available once the highest unlocked level
	/// index reaches the spell's start level for that campaign. After that the current game logic
	/// decides. The None and Editor modes allow every spell.
	/// </summary>
	public static bool IsSpellAvailable(SpellKind spellKind)
	{
		if (The.gameKind == GameKind.None || The.gameKind == GameKind.Editor)
		{
			return true;
		}
		if (The.progress == null)
		{
			UnityEngine.Debug.Log("No progress");
			return false;
		}
		CampaignLevelIndex maxUnlockedLevelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		if (maxUnlockedLevelAndCampaign.levelIndex < The.spellSetup.GetStartLevel(maxUnlockedLevelAndCampaign.campaign, spellKind))
		{
			return false;
		}
		if (The.gameLogicAbstract == null)
		{
			UnityEngine.Debug.Log("No game logic");
			return false;
		}
		return The.gameLogicAbstract.IsSpellAvailable(spellKind);
	}

	/// <summary>
	/// Casting needs loaded progress, an available spell and at least one booster, saved or
	/// temporary.
	/// </summary>
	public static bool CanCastNow(SpellKind spell)
	{
		return !(The.progress == null) && GlobalLogic.IsSpellAvailable(spell) && GlobalLogic.GetBoosterCount(spell) > 0;
	}

	/// <summary>
	/// A negative delta takes from temporary boosters first, and only the rest comes off the saved
	/// count. For example, with 2 temporary boosters and delta -5, the temporary count drops to 0
	/// and the saved count drops by 3. Positive deltas always go to the saved count. Progress is
	/// saved only when the saved count changes. The return value is the saved count alone, without
	/// temporary boosters.
	/// </summary>
	public static int AddBoosterCount(SpellKind spellKind, int delta)
	{
		UnityEngine.Debug.Log("Adding spell:" + spellKind + "+" + delta);
		if (delta < 0 && GlobalLogic.TempBoosters.ContainsKey(spellKind))
		{
			int tempCount = GlobalLogic.TempBoosters[spellKind];
			int fromTemp = -delta;
			if (-delta > tempCount)
			{
				fromTemp = tempCount;
			}
			GlobalLogic.TempBoosters[spellKind] -= fromTemp;
			delta += fromTemp;
		}
		if (The.progress == null)
		{
			UnityEngine.Debug.LogError("The.progress is null!");
		}
		if (The.progress.Boosters == null)
		{
			UnityEngine.Debug.LogError("The.progress.Boosters is null!");
			The.progress.Boosters = new DictionaryFixed<SpellKind, pint>();
		}
		if (!The.progress.Boosters.ContainsKey(spellKind))
		{
			UnityEngine.Debug.LogError("The.progress.Boosters not contains spellKind:" + spellKind);
			The.progress.Boosters.Add(spellKind, 0);
		}
		The.progress.Boosters[spellKind] = The.progress.Boosters[spellKind] + delta;
		if (delta != 0)
		{
			Saves.SaveProgress();
		}
		IntegrationCallbacks.UpdateBoosterButton(spellKind);
		return The.progress.Boosters[spellKind];
	}

	/// <summary>
	/// Changes only the session count and never saves. The booster button is refreshed so the new
	/// total shows at once.
	/// </summary>
	public static void AddTempBooster(SpellKind spellKind, int delta)
	{
		if (!GlobalLogic.TempBoosters.ContainsKey(spellKind))
		{
			GlobalLogic.TempBoosters.Add(spellKind, 0);
		}
		GlobalLogic.TempBoosters[spellKind] += delta;
		IntegrationCallbacks.UpdateBoosterButton(spellKind);
	}

	public static void ClearTempBoosters()
	{
		// The keys are copied to a list first, so the dictionary is not written while its own key
		// collection is being enumerated. The keys stay in the dictionary with the value 0.
		foreach (SpellKind spellKind in new List<SpellKind>(GlobalLogic.TempBoosters.Keys))
		{
			GlobalLogic.TempBoosters[spellKind] = 0;
			IntegrationCallbacks.UpdateBoosterButton(spellKind);
		}
	}

	/// <summary>
	/// Rubies are granted only when the partner config disables real-money purchases. The per-win
	/// reward is given on every call, and the one-time reward is added only when justCompleted is
	/// true.
	/// </summary>
	public static void ApplyReward(LevelConfigAbstract level, bool justCompleted = false)
	{
		if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled)
		{
			int rubyRewardForMissionEveryWin = The.rubySetup.GetRubyRewardForMissionEveryWin(level.Campaign, level.Index);
			Wealth.Add(WealthType.RUBIES, rubyRewardForMissionEveryWin, TransactionType.BonusIncome);
			SmallItemPopup.ShowPopup(Icons.Ruby, string.Format(Localization.Get("RewardEveryWin"), rubyRewardForMissionEveryWin + " [ruby]"), null);
			UnityEngine.Debug.Log("RewardEveryWin " + rubyRewardForMissionEveryWin);
			if (justCompleted)
			{
				int rubyRewardForMissionOnce = The.rubySetup.GetRubyRewardForMissionOnce(level.Campaign, level.Index);
				Wealth.Add(WealthType.RUBIES, rubyRewardForMissionOnce, TransactionType.BonusIncome);
				SmallItemPopup.ShowPopup(Icons.Ruby, string.Format(Localization.Get("RewardOnce"), rubyRewardForMissionOnce + " [ruby]"), null);
				UnityEngine.Debug.Log("RewardOnce " + rubyRewardForMissionOnce);
			}
		}
	}

	/// <summary>
	/// In campaign mode with the flag set, the limit grows by the bonus for each whole fail
	/// interval reached, up to 3 intervals. For example, limit 50, interval 3, bonus 0.2 and 7
	/// fails: 7/3 is 2.33, which is truncated to 2, giving 50 × 1.4 = 70.
	/// </summary>
	public static int GetLimitUsingDynamicDifficulty(LevelConfigAbstract level, int limit)
	{
		if (The.config.HasFlag(Flag.DynamicDifficulty) && The.gameKind == GameKind.Campaign)
		{
			float dynamicDifficultyFailInterval = The.campaignSetup.GetDynamicDifficultyFailInterval(level.Campaign, level.Index);
			int timesFailed = ProgressLogic.GetLevelProgress(level.Campaign, level.Index).TimesFailed;
			if (timesFailed >= dynamicDifficultyFailInterval)
			{
				float dynamicDifficultyBonus = The.campaignSetup.GetDynamicDifficultyBonus(level.Campaign, level.Index);
				return (int)(limit * (1f + dynamicDifficultyBonus * (int)Mathf.Min(timesFailed / dynamicDifficultyFailInterval, 3f)));
			}
		}
		return limit;
	}

	/// <summary>
	/// A level with no progress entry gets a new Unlocked entry before its fail count goes up. The
	/// change is saved to the server right away.
	/// </summary>
	public static void UpdateTimesFailed()
	{
		if (The.gameKind == GameKind.Campaign)
		{
			CampaignProgress campaignProgress = ProgressLogic.GetCampaignProgress(The.levelAbstract.Campaign);
			LevelProgress levelProgress;
			if (!campaignProgress.levelProgress.TryGetValue(The.levelAbstract.Index, out levelProgress))
			{
				levelProgress = new LevelProgress();
				levelProgress.state = LevelStatus.Unlocked;
				campaignProgress.levelProgress[The.levelAbstract.Index] = levelProgress;
			}
			levelProgress.TimesFailed++;
			Saves.SaveProgressToServer();
		}
	}

	/// <summary>
	/// With multiple world maps, campaign n maps to scene 2 + n, so campaign value 1 gets scene 3.
	/// Otherwise every campaign uses scene 3.
	/// </summary>
	public static int GetWorldMapScene(Campaign campaign)
	{
		if (The.config.HasFlag(Flag.MULTIPLE_WORLDMAPS))
		{
			int scene = 3 + (int)campaign - 1;
			UnityEngine.Debug.Log("Going to map: " + campaign + " index:" + scene);
			return scene;
		}
		return 3;
	}

	/// <summary>
	/// Tops up temporary boosters so the combined total reaches count. For example, count 3 with 1
	/// owned adds 2 temporary boosters. Nothing is taken away when the total already meets or
	/// exceeds count.
	/// </summary>
	public static void AssureTempBooster(SpellKind spellKind, int count)
	{
		int boosterCount = GlobalLogic.GetBoosterCount(spellKind);
		int missing = count - boosterCount;
		if (missing > 0)
		{
			GlobalLogic.AddTempBooster(spellKind, missing);
		}
	}

	public static LevelConfigAbstract CreateLevelFromJson(string json)
	{
		// The host object survives scene loads. It is destroyed again when deserialization gives
		// no out result, so failed loads do not leave it behind.
		GameObject gameObject = new GameObject();
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		LevelConfigAbstract levelConfigAbstract;
		LevelConfigAbstract result = The.setup.DeserializeLevelConfig(json, gameObject, out levelConfigAbstract);
		if (levelConfigAbstract == null)
		{
			UnityEngine.Object.Destroy(gameObject);
			return null;
		}
		// The object is named after the returned config, but the caller receives the out config.
		gameObject.name = result.Name;
		return levelConfigAbstract;
	}

	/// <summary>
	/// Turns on developer mode and unlocks the profile, key option and full multiplayer settings on
	/// the current partner config for this run.
	/// </summary>
	public static void EnableDeveloper()
	{
		GlobalSetup.developer = true;
		The.partnerSetup.currentPartnerConfig.profilesEnabled = true;
		The.partnerSetup.currentPartnerConfig.keyOptionsEnabled = true;
		The.partnerSetup.currentPartnerConfig.fullMultiplayer = true;
		The.partnerSetup.currentPartnerConfig.multiplayerDisabled = false;
	}
}
