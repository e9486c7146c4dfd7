using UnityEngine;

/// <summary>
/// Ads and event hits, a plain stand-in for the ad and analytics service: an ad shown and an event
/// hit are printed. Ads are shown only when the game's Setup wants them and the player has
/// not bought them off; a fullscreen ad at most once in FullscreenAdInterval seconds.
/// </summary>
public static class ZenmerexHelper
{
	const float FullscreenAdInterval = 180f;

	static float lastFullscreenAd = float.MinValue;

	public static bool ShowAdsNow ()
	{
		return The.setup != null && The.setup.ShowAds () && Prefs.GetInt (PrefsKind.noads, 0, false) != 1;
	}

	public static bool NeedShowFullscreenAd ()
	{
		return ShowAdsNow () && Time.realtimeSinceStartup - lastFullscreenAd >= FullscreenAdInterval;
	}

	public static void ShowFullscreenAd (float seconds)
	{
		lastFullscreenAd = Time.realtimeSinceStartup;
		Debug.Log ("Ad: fullscreen " + seconds + "s");
	}

	public static void SendEventHit (string category, string action, string label, int value = 0)
	{
		Debug.Log ("Event: " + category + "/" + action + "/" + label + "/" + value);
	}
}
