/*
 * Base for each game's setup, holding default settings for analytics, logging endpoints, ads,
 * screen options and world map behavior. Subclasses override these defaults and must supply the
 * lobby address and the creation and deserialization of saves and level configs. The rest of the
 * game reaches it through The.setup.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Setup
{
	public bool statisticEnabled = true;

	public int levelOfStatistic = 1;

	public bool fakeFriendsForced;

	public virtual bool logAnalytics
	{
		get
		{
			return true;
		}
	}

	public virtual bool hasRealCampaignsOnWorldMap
	{
		get
		{
			return false;
		}
	}

	public virtual bool mergeSaveFormats
	{
		get
		{
			return false;
		}
	}

	public virtual bool LegacyDeviceUniqueIdentifier
	{
		get
		{
			return false;
		}
	}

	public virtual bool editorEnabled
	{
		get
		{
			return false;
		}
	}

	public virtual List<Race> AllowedRaces
	{
		get
		{
			return new List<Race>();
		}
	}

	public abstract string LobbyServerAddress
	{
		get;
	}

	/// <summary>
	/// Puts the bundle id and content version into the update query string.
	/// </summary>
	public virtual string GetLevelUpdateUrl(string bundleId, int version)
	{
		return string.Format("http://levels.game-host.example?game={0}&version={1}", bundleId, version);
	}

	public virtual bool levelUpdatesEnabled
	{
		get
		{
			return false;
		}
	}

	public virtual StatisticsKind statisticsKind
	{
		get
		{
			return StatisticsKind.PHP;
		}
	}

	public virtual string ignoreIp
	{
		get
		{
			return "x";
		}
	}

	public virtual string splunkDomain
	{
		get
		{
			return "logger.game-host.example";
		}
	}

	public virtual int splunkPort
	{
		get
		{
			return 8044;
		}
	}

	public virtual string PhpUrl
	{
		get
		{
			return "http://logs.game-host.example/log.php";
		}
	}

	public virtual string LobbyServersUrl
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual bool allowFullScreen
	{
		get
		{
			return false;
		}
	}

	public virtual bool allowShortCuts
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Fake friends are on only when fakeFriendsForced is set, unless a subclass overrides this.
	/// </summary>
	public virtual bool fakeFriends
	{
		get
		{
			return this.fakeFriendsForced || false;
		}
	}

	public abstract ProgressAbstract CreateDefaultSave();

	public abstract ProgressAbstract DeserializeProgress(string json);

	/// <summary>
	/// GlobalLogic.CreateLevelFromJson treats a null out value as failure, destroys the host
	/// object, and names the object after the returned config.
	/// </summary>
	public abstract LevelConfigAbstract DeserializeLevelConfig(string json, GameObject go, out LevelConfigAbstract result);

	public virtual bool ShowAds()
	{
		return false;
	}

	/// <summary>
	/// Follows ShowAds unless a subclass overrides it.
	/// </summary>
	public virtual bool ShowPremiumAndAdsPopup()
	{
		return this.ShowAds();
	}

	internal virtual bool allowScreenShots
	{
		get
		{
			return false;
		}
	}

	public virtual bool pauseOnLostFocus
	{
		get
		{
			return false;
		}
	}
}
