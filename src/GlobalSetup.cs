/*
 * Holds process-wide settings read throughout the game, such as the cheat and bot switches, time
 * scales, platform and the project config. The project config is set only once: the first non-null
 * config passed to SetProjectConfig is kept. If none is given, CheckProjectSettings loads the
 * ProjectConfig resource instead. The game id is copied from that config when it is set.
 */
using UnityEngine;

public static class GlobalSetup
{
	internal static string deviceID;

	public static bool cheats;

	public static BuildTargetGroupDaldeRio platform;

	public static bool showFps;

	public static bool fakePurchases;

	public static ProjectConfig projectConfig
	{
		get;
		private set;
	}

	internal static bool bot;

	internal static bool developer;

	public static float defaultTimeScale = 1f;

	public static float botTimeScale = 10f;

	public static bool alphaAnimations = true;

	public static int InviteOnceInDays = 31;

	public static string gameId = string.Empty;

	public static bool nguiEnabled = true;

	/// <summary>
	/// GlobalLogic uses this whenever it restores the time scale, so bot mode always runs at
	/// botTimeScale.
	/// </summary>
	public static float GetTimeScale()
	{
		return GlobalSetup.bot ? GlobalSetup.botTimeScale : GlobalSetup.defaultTimeScale;
	}

	/// <summary>
	/// A config given after one is already set is ignored. A null config falls through to loading
	/// the resource.
	/// </summary>
	public static void SetProjectConfig(ProjectConfig config)
	{
		if (GlobalSetup.projectConfig == null)
		{
			GlobalSetup.SetProjectConfigRaw(config);
		}
		GlobalSetup.CheckProjectSettings();
	}

	/// <summary>
	/// The device id is set up only on the first assignment, but the platform is refreshed on every
	/// call.
	/// </summary>
	private static void SetProjectConfigRaw(ProjectConfig config)
	{
		if (GlobalSetup.projectConfig == null)
		{
			GlobalSetup.projectConfig = config;
			if (GlobalSetup.projectConfig != null)
			{
				GlobalSetup.gameId = GlobalSetup.projectConfig.gameId;
			}
			Integration.SetDeviceID();
		}
		GlobalSetup.platform = Utils.GetPlatform();
	}

	public static void CheckProjectSettings()
	{
		if (GlobalSetup.projectConfig == null)
		{
			GlobalSetup.SetProjectConfigRaw((Resources.Load("ProjectConfig", typeof(Transform)) as Transform).GetComponent<ProjectConfig>());
		}
	}

	/// <summary>
	/// Ads are offered only while the helper wants ads shown and the noads preference is not 1.
	/// </summary>
	public static bool GiveNoAds(string id)
	{
		return ZenmerexHelper.ShowAdsNow() && Prefs.GetInt(PrefsKind.noads, 0, false) != 1;
	}

	public static bool ShowNoAds(PurchaseKind currentItemType)
	{
		return GlobalSetup.GiveNoAds(currentItemType.ToString());
	}
}
