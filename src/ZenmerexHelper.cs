using UnityEngine;

/// <summary>
/// Ads and event hits, a plain stand-in for the ad and analytics service: an ad shown and an event
/// hit are printed. Ads are shown only when the game's Setup wants them and the player has
/// not bought them off.
/// </summary>
public static class ZenmerexHelper
{
	public static bool ShowAdsNow ()
	{
		return The.setup != null && The.setup.ShowAds () && Prefs.GetInt (PrefsKind.noads, 0, false) != 1;
	}

	public static bool NeedShowFullscreenAd ()
	{
		return ShowAdsNow ();
	}

	public static void ShowFullscreenAd (float seconds)
	{
		Debug.Log ("Ad: fullscreen " + seconds + "s");
	}

	public static void SendEventHit (string category, string action, string label, int value = 0)
	{
		Debug.Log ("Event: " + category + "/" + action + "/" + label + "/" + value);
	}
}
