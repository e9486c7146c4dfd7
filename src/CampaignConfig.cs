using System.Collections.Generic;

/// <summary>
/// A campaign: the campaigns that must be finished first, what opening it asks for and its levels.
/// </summary>
public class CampaignConfig
{
	public Campaign Campaign;
	public List<Campaign> Requirements = new List<Campaign>();
	public List<LevelConfigAbstract> Levels = new List<LevelConfigAbstract>();
	public LevelRequirements levelRequirements = new LevelRequirements();
	public Race Race;
}

/// <summary>
/// What opening a level or campaign asks for; zero values ask for nothing. Time is counted in
/// hours from the completion of the level before.
/// </summary>
public class LevelRequirements
{
	public int hours;
	public int keys;
	public int stars;
	public int rubies;
	public int friends;
	public ArtifactKind artifact;
	public bool vip;

	public bool IsRuby() { return rubies > 0; }
	public int GetRuby() { return rubies; }
	public bool IsFriends() { return friends > 0; }
	public int GetFriends() { return friends; }
	public bool IsStars() { return stars > 0; }
	public int GetStars() { return stars; }
	public bool IsArtifact() { return artifact != ArtifactKind.None; }
	public ArtifactKind GetArtifact() { return artifact; }
	public bool IsKeys() { return keys > 0; }
	public int GetKeys() { return keys; }
	public bool IsTime() { return hours > 0; }
	public bool IsVip() { return vip; }

	/// <summary>Unix time (seconds) at which the level at index opens.</summary>
	public long GetTime(Campaign campaign, int index)
	{
		return ProgressLogic.GetLevelProgress(campaign, index - 1).completionTime + hours * 3600L;
	}

	/// <summary>
	/// True when the player holds the artifact asked for (bought with Wealth.BuyArtifactForRubies),
	/// whatever else is asked, or meets every other requirement for the level at index.
	/// </summary>
	public bool Fits(Campaign campaign, int index)
	{
		return (IsArtifact() && Wealth.HasArtifact(artifact)) || (!IsRuby() || Wealth.Get(WealthType.RUBIES) >= rubies)
			&& (!IsFriends() || Friends.GetFriendsCount() >= friends)
			&& (!IsStars() || ProgressLogic.GetTotalStars() >= stars)
			&& (!IsKeys() || ProgressLogic.GetKeys(campaign, index) >= keys)
			&& (!IsTime() || GetTime(campaign, index) <= Utils.GetUnixTime())
			&& (!IsVip() || Wealth.playerWealth.HasEnchant(WealthType.PREMIUM_ACCOUNT));
	}

	public override string ToString()
	{
		return string.Format("LevelRequirements(hours {0}, keys {1}, stars {2}, rubies {3}, friends {4}, artifact {5}, vip {6})",
			hours, keys, stars, rubies, friends, artifact, vip);
	}
}

/// <summary>
/// A level given by its campaign and its index in that campaign.
/// </summary>
public class CampaignLevelIndex
{
	public Campaign campaign;
	public int levelIndex;

	public CampaignLevelIndex()
	{
	}

	public CampaignLevelIndex(Campaign campaign, int levelIndex)
	{
		this.campaign = campaign;
		this.levelIndex = levelIndex;
	}

	public int GetTotalIndex()
	{
		return GetLevelNumber(campaign, levelIndex);
	}

	/// <summary>
	/// The level's number counted over all campaigns: its index plus the levels of the campaigns
	/// before it.
	/// </summary>
	public static int GetLevelNumber(Campaign campaign, int index)
	{
		int number = index;
		for (Campaign c = The.campaignSetup.GetPrevCampaign(campaign); c != Campaign.None; c = The.campaignSetup.GetPrevCampaign(c))
		{
			CampaignConfig config = The.campaignSetup.GetCampaign(c);
			if (config != null)
			{
				number += config.Levels.Count;
			}
		}
		return number;
	}

	public override string ToString()
	{
		return campaign + " " + levelIndex;
	}
}
