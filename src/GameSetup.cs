using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The game's Setup: its save, its levels, the servers of the settings and level updates turned
/// on.
/// </summary>
public class GameSetup : Setup
{
	public override string LobbyServerAddress
	{
		get
		{
			return The.config.lobbyServerAddress;
		}
	}

	/// <summary>
	/// A new save holds every booster at 0.
	/// </summary>
	public override ProgressAbstract CreateDefaultSave()
	{
		Progress progress = new Progress();
		foreach (SpellKind spellKind in Enum.GetValues(typeof(SpellKind)))
		{
			progress.Boosters[spellKind] = 0;
		}
		return progress;
	}

	public override ProgressAbstract DeserializeProgress(string json)
	{
		return Progress.Deserialize(json);
	}

	/// <summary>
	/// Adds a LevelConfig to go and fills it from the JSON; text that is not a level gives null.
	/// </summary>
	public override LevelConfigAbstract DeserializeLevelConfig(string json, GameObject go, out LevelConfigAbstract result)
	{
		result = null;
		JsonObject source = JsonObject.Parse(json);
		if (source == null)
		{
			Debug.LogError("Level is not JSON: " + json);
			return null;
		}
		try
		{
			LevelConfig level = go.AddComponent<LevelConfig>();
			level.Load(source);
			result = level;
		}
		catch (Exception e)
		{
			Debug.LogError("Level cannot be read: " + e.Message);
		}
		return result;
	}

	public override string GetLevelUpdateUrl(string bundleId, int version)
	{
		return string.Format("{0}levels?game={1}&version={2}", The.config.levelsServerAddress, Uri.EscapeDataString(bundleId), version);
	}

	public override bool levelUpdatesEnabled
	{
		get
		{
			return true;
		}
	}
}
