using System.Collections;
using UnityEngine;

/// <summary>
/// The local save of The.progress, kept in PlayerPrefs, and its copy on the server.
/// </summary>
public static class Saves
{
	const string ProgressKey = "progress";

	/// <summary>
	/// Whether the last LoadSaveOrCreateNew found a save; false means a first run.
	/// </summary>
	public static bool existed;

	public static void CheckProgress()
	{
		if (The.progress == null)
		{
			LoadSaveOrCreateNew();
		}
	}

	public static void LoadSaveOrCreateNew()
	{
		string json = PlayerPrefs.GetString(ProgressKey);
		The.progress = string.IsNullOrEmpty(json) ? null : The.setup.DeserializeProgress(json);
		existed = The.progress != null;
		if (!existed)
		{
			The.progress = The.setup.CreateDefaultSave();
		}
	}

	public static void SaveProgress()
	{
		if (The.progress == null)
		{
			return;
		}
		PlayerPrefs.SetString(ProgressKey, The.progress.Serialize());
		Prefs.Save();
	}

	/// <summary>
	/// Saves locally, then sends the same save to the server.
	/// </summary>
	public static void SaveProgressToServer()
	{
		if (The.progress == null)
		{
			return;
		}
		SaveProgress();
		Server.SendPostRequest(new SaveProgressRequest(The.progress.Serialize()), r => Debug.Log("Progress saved on server"));
	}

	/// <summary>
	/// Starts over: a new save and new wealth replace the old ones.
	/// </summary>
	public static void ResetAccount()
	{
		PlayerPrefs.DeleteKey(ProgressKey);
		The.progress = The.setup.CreateDefaultSave();
		SaveProgress();
		Wealth.playerWealth = new ServerSynchronizedWealth();
		Wealth.SaveCurrentState();
	}

	public static RewardsStatus GetRewardStatus(BonusKind kind)
	{
		CheckProgress();
		RewardsStatus status;
		return The.progress.rewards.TryGetValue(kind, out status) ? status : new RewardsStatus();
	}

	/// <summary>
	/// Pays the reward once; a reward already received is not paid again.
	/// </summary>
	public static void ReceiveReward(FriendEventConfig config, BonusKind kind)
	{
		if (GetRewardStatus(kind).IsReceived())
		{
			return;
		}
		RewardHelper.Process(config);
		The.progress.rewards[kind] = new RewardsStatus { received = true };
		SaveProgress();
	}
}

/// <summary>
/// Sends the save to the server at a fixed interval once the player is signed in.
/// </summary>
public static class OnlineSaves
{
	const float IntervalSeconds = 300f;

	public static void InitSystemCoroutine()
	{
		Integration.StartCoroutine(SaveLoop());
	}

	static IEnumerator SaveLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(IntervalSeconds);
			Saves.SaveProgressToServer();
		}
	}
}
