using UnityEngine;

/// <summary>
/// PlayerPrefs keyed by PrefsKind: the key is the kind's name.
/// </summary>
public static class Prefs
{
	/// <summary>
	/// perUser is false for device settings. The prefs hold one local player only, so device and
	/// player values share the same key.
	/// </summary>
	public static int GetInt(PrefsKind kind, int defaultValue = 0, bool perUser = true)
	{
		return PlayerPrefs.GetInt(kind.ToString(), defaultValue);
	}

	public static void SetInt(PrefsKind kind, int value, bool perUser = true)
	{
		PlayerPrefs.SetInt(kind.ToString(), value);
	}

	public static string GetString(PrefsKind kind)
	{
		return PlayerPrefs.GetString(kind.ToString());
	}

	public static void SetString(PrefsKind kind, string value)
	{
		PlayerPrefs.SetString(kind.ToString(), value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
