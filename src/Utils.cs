using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Utils
{
	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>Characters above ASCII become \uXXXX escapes.</summary>
	public static string EncodeNonAsciiCharacters(string value)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in value)
		{
			if (c > 127)
			{
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	/// <summary>Undoes EncodeNonAsciiCharacters; a missing value reads as empty.</summary>
	public static string DecodeEncodedNonAsciiCharacters(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}
		return Regex.Replace(value, @"\\u([0-9a-fA-F]{4})",
			m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
	}

	/// <summary>
	/// True when the key went down this frame with exactly the asked modifiers held: shift,
	/// control and alt.
	/// </summary>
	public static bool GetKeyDown(KeyCode key, bool shift = false, bool control = false, bool alt = false)
	{
		return Input.GetKeyDown(key)
			&& shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			&& control == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			&& alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
	}

	public static BuildTargetGroupDaldeRio GetPlatform()
	{
		return BuildTargetGroupDaldeRio.Standalone;
	}

	public static int GetUnixTime()
	{
		return (int)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}

	public static long UnixTimeMillis()
	{
		return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
	}

	public static bool IsPaused()
	{
		return Time.timeScale == 0f;
	}

	public static bool IsWebPlayer()
	{
		return false;
	}

	public static string LimitLength(string value, int max)
	{
		if (value != null && value.Length > max)
		{
			return value.Substring(0, max);
		}
		return value;
	}

	/// <summary>The text repeated count times, joined by spaces when spaced is set.</summary>
	public static string Multiply(string value, int count, bool spaced)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < count; i++)
		{
			if (spaced && i > 0)
			{
				sb.Append(' ');
			}
			sb.Append(value);
		}
		return sb.ToString();
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	public static void SetFullscreen(bool fullscreen)
	{
		Debug.Log("Fullscreen " + fullscreen);
	}

	public static void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}
}

public static class Encryption
{
	public static string Sha1ToBase64(string text)
	{
		using (SHA1 sha1 = SHA1.Create())
		{
			return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}
	}
}

public static class Bonuses
{
	/// <summary>The reward of the chained daily bonus on day (0 is the first day).</summary>
	public static BonusResponse GetChainedBonusInformation(int day)
	{
		Reward reward = The.bonusSetup.GetBonus(BonusKind.ChainedBonus).GetReward(day);
		return new BonusResponse
		{
			bonusType = BonusType.PER_DAY_CHAINED,
			rewardType = reward.rewardType,
			amount = reward.amount,
			day = day,
			booster = reward.booster,
			artifact = reward.artifact
		};
	}
}

public static class LanguageUtils
{
	/// <summary>
	/// The unit's name for amount: the key's plural form (key + "s") unless amount is 1 or the
	/// plural is missing.
	/// </summary>
	public static string GetUnits(int amount, string key)
	{
		return Localization.Get(amount != 1 && Localization.Exists(key + "s") ? key + "s" : key);
	}
}
