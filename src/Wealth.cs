using System;
using UnityEngine;

/// <summary>
/// The player's resources and timed enchants as kept by ServerSynchronizedWealth.
/// </summary>
public interface PlayerWealth
{
	bool Consume (WealthType resourceType, int value, TransactionType type);

	int Get (WealthType resourceType);

	void Set (WealthType resourceType, int amount);

	bool HasEnchant (WealthType itemType);

	void GiveEnchant (WealthType itemType);

	void GiveEnchant (WealthType itemType, TimeSpan expiresIn);

	bool HasArtifact (ArtifactKind artifact);

	void GiveArtifact (ArtifactKind artifact);

	DateTime LastHeartIncrease { get; set; }

	void AddLocally (WealthType resourceType, int amount, TransactionType txType, DateTime when);

	string Serialize ();
}

/// <summary>
/// Static access to the player's wealth. Every change is saved to prefs at once. Lives come back
/// one at a time, one per RubySetup.LifeRegenerationSeconds after LastHeartIncrease, up to
/// MaxLives.
/// </summary>
public static class Wealth
{
	const string PrefsKey = "wealth";

	public static PlayerWealth playerWealth;

	static PlayerWealth W {
		get {
			if (playerWealth == null) {
				Load ();
			}
			return playerWealth;
		}
	}

	/// <summary>
	/// Reads the saved wealth back, or starts a new one. Returns whether a save was found.
	/// </summary>
	public static bool Load ()
	{
		string s = PlayerPrefs.GetString (PrefsKey);
		playerWealth = string.IsNullOrEmpty (s) ? null : ServerSynchronizedWealth.Deserialize (s);
		if (playerWealth == null) {
			playerWealth = new ServerSynchronizedWealth ();
			return false;
		}
		return true;
	}

	public static void SaveCurrentState ()
	{
		PlayerPrefs.SetString (PrefsKey, W.Serialize ());
		PlayerPrefs.Save ();
	}

	public static int Get (WealthType t)
	{
		if (t == WealthType.LIVES) {
			RegenerateLives ();
		}
		return W.Get (t);
	}

	public static void Set (WealthType t, int amount)
	{
		W.Set (t, amount);
		SaveCurrentState ();
	}

	public static void Add (WealthType t, int amount, TransactionType tx)
	{
		AddLocally (t, amount, tx, DateTime.UtcNow);
	}

	public static void AddLocally (WealthType t, int amount, TransactionType tx, DateTime when)
	{
		W.AddLocally (t, amount, tx, when);
		SaveCurrentState ();
	}

	public static bool Consume (WealthType t, int amount, TransactionType tx)
	{
		if (t == WealthType.LIVES) {
			RegenerateLives ();
		}
		if (!W.Consume (t, amount, tx)) {
			return false;
		}
		SaveCurrentState ();
		return true;
	}

	public static void GiveEnchant (WealthType t)
	{
		W.GiveEnchant (t);
		SaveCurrentState ();
	}

	public static void GiveEnchant (WealthType t, TimeSpan duration)
	{
		W.GiveEnchant (t, duration);
		SaveCurrentState ();
	}

	public static bool IsUnlimitedLives ()
	{
		return W.HasEnchant (WealthType.UNLIMITED_LIVES);
	}

	public static bool IsLivesOk ()
	{
		return IsUnlimitedLives () || Get (WealthType.LIVES) > 0;
	}

	/// <summary>
	/// Pays the given rubies and fills the lives up to the cap.
	/// </summary>
	public static bool ConvertRubiesToLives (int rubies)
	{
		if (!Consume (WealthType.RUBIES, rubies, TransactionType.ConvertRubies)) {
			return false;
		}
		Set (WealthType.LIVES, The.rubySetup.MaxLives);
		return true;
	}

	/// <summary>
	/// Pays the price and keeps the artifact with the wealth (see HasArtifact).
	/// </summary>
	public static bool BuyArtifactForRubies (int price, ArtifactKind artifact)
	{
		if (!Consume (WealthType.RUBIES, price, TransactionType.ConvertRubies)) {
			return false;
		}
		W.GiveArtifact (artifact);
		SaveCurrentState ();
		return true;
	}

	public static bool HasArtifact (ArtifactKind artifact)
	{
		return W.HasArtifact (artifact);
	}

	/// <summary>
	/// Adds the lives earned since LastHeartIncrease; at the cap the timer restarts from now.
	/// </summary>
	static void RegenerateLives ()
	{
		PlayerWealth w = W;
		int max = The.rubySetup.MaxLives;
		DateTime now = DateTime.UtcNow;
		if (w.Get (WealthType.LIVES) >= max) {
			w.LastHeartIncrease = now;
			return;
		}
		double interval = The.rubySetup.LifeRegenerationSeconds;
		int earned = (int)((now - w.LastHeartIncrease).TotalSeconds / interval);
		if (earned <= 0) {
			return;
		}
		w.AddLocally (WealthType.LIVES, earned, TransactionType.LifeRegeneration, now);
		w.LastHeartIncrease = w.Get (WealthType.LIVES) >= max ? now : w.LastHeartIncrease.AddSeconds (earned * interval);
		SaveCurrentState ();
		IntegrationCallbacks.OnLiveGained.Invoke ();
	}
}
