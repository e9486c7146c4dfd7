using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings of one build of the game, read from the ProjectConfig resource.
/// </summary>
public class ProjectConfig : MonoBehaviour
{
	public string skin;
	public string codename;
	public string bundleID;
	public string gameId;
	public string Version;
	public string FullVersion;
	// "NOPAY" or "KAKAO".
	public string partner;
	public List<Flag> flags = new List<Flag>();
	public string kakaoAppId;
	public string kakaoSecret;
	public string avocadoCpId;
	public string avocadoCpKey;
	public string gcmSenderId;
	public string toastAppkey;
	// Ends with "/".
	public string lobbyServerAddress;
	public string levelsServerAddress;
	public string faqUrl;
	public AllLevels allLevelsPrefab;

	public bool HasFlag(Flag flag)
	{
		return flags != null && flags.Contains(flag);
	}
}
