using UnityEngine;

/// <summary>
/// Questions and changes about the player's progress. A campaign opens when the campaigns it
/// requires are finished and its requirements fit; a level opens when the one before it is
/// completed (the first level when its campaign is open), and a gated level also needs its
/// requirements and an explicit unlock.
/// </summary>
public static class ProgressLogic
{
	public static CampaignProgress GetCampaignProgress(Campaign campaign)
	{
		Saves.CheckProgress();
		return The.progress.GetCampaignProgress(campaign);
	}

	/// <summary>
	/// A level without an entry gives a new empty progress that is not stored.
	/// </summary>
	public static LevelProgress GetLevelProgress(Campaign campaign, int index)
	{
		LevelProgress res;
		return GetCampaignProgress(campaign).levelProgress.TryGetValue(index, out res) ? res : new LevelProgress();
	}

	public static int GetLevelScores(Campaign campaign, int index)
	{
		return GetLevelProgress(campaign, index).MaxScores;
	}

	public static bool IsLevelCompleted(LevelConfigAbstract level)
	{
		return GetLevelProgress(level.Campaign, level.Index).IsCompleted();
	}

	/// <summary>
	/// The highest star count, 0 to 4, whose needed score the given score reaches.
	/// </summary>
	public static int GetStars(LevelConfigAbstract level, int score)
	{
		int stars = 0;
		for (int i = 1; i <= 4; i++)
		{
			if (score >= level.GetNeededScoreFor(i))
			{
				stars = i;
			}
		}
		return stars;
	}

	/// <summary>
	/// Stars of the best scores over every level of every campaign.
	/// </summary>
	public static int GetTotalStars()
	{
		int total = 0;
		foreach (CampaignConfig config in The.campaignSetup.Campaigns.Values)
		{
			foreach (LevelConfigAbstract level in config.Levels)
			{
				total += GetStars(level, GetLevelScores(level.Campaign, level.Index));
			}
		}
		return total;
	}

	public static int GetKeys(Campaign campaign, int index)
	{
		return GetCampaignProgress(campaign).GetKeys(index);
	}

	public static int GetRemainingKeys(Campaign campaign, int index)
	{
		return Mathf.Max(0, The.campaignSetup.GetRequirement(campaign, index).GetKeys() - GetKeys(campaign, index));
	}

	public static void AddKeys(int amount, Campaign campaign, int index)
	{
		GetCampaignProgress(campaign).AddKeys(index, amount);
		Saves.SaveProgress();
	}

	public static UnlockState GetCampaignUnlockState(Campaign campaign)
	{
		CampaignConfig config = The.campaignSetup.GetCampaign(campaign);
		if (config == null)
		{
			return UnlockState.Locked;
		}
		if (The.campaignSetup.IsUnlockedByDefault(config))
		{
			return UnlockState.Unlocked;
		}
		foreach (Campaign required in config.Requirements)
		{
			if (!IsCampaignCompleted(required))
			{
				return UnlockState.Locked;
			}
		}
		if (!HasRequirements(config.levelRequirements))
		{
			return UnlockState.Unlocked;
		}
		return config.levelRequirements.Fits(campaign, 1) ? UnlockState.RequirementsMetUnlocked : UnlockState.RequirementsNotMet;
	}

	public static UnlockState GetLevelUnlockState(LevelConfigAbstract level)
	{
		return GetLevelUnlockState(level.Campaign, level.Index);
	}

	static UnlockState GetLevelUnlockState(Campaign campaign, int index)
	{
		LevelRequirements requirements = The.campaignSetup.GetRequirement(campaign, index);
		bool gated = HasRequirements(requirements);
		if (GetCampaignProgress(campaign).IsLevelUnlocked(index))
		{
			return gated ? UnlockState.RequirementsMetUnlocked : UnlockState.Unlocked;
		}
		if (!IsOpen(GetCampaignUnlockState(campaign)) || (index > 1 && !GetLevelProgress(campaign, index - 1).IsCompleted()))
		{
			return UnlockState.Locked;
		}
		if (!gated)
		{
			return UnlockState.Unlocked;
		}
		return requirements.Fits(campaign, index) ? UnlockState.RequirementsMet : UnlockState.RequirementsNotMet;
	}

	/// <summary>
	/// The last open campaign in campaign order, or None.
	/// </summary>
	public static Campaign GetMaxUnlockedCampaign()
	{
		Campaign max = Campaign.None;
		foreach (Campaign campaign in The.campaignSetup.Campaigns.Keys)
		{
			if (campaign > max && IsOpen(GetCampaignUnlockState(campaign)))
			{
				max = campaign;
			}
		}
		return max;
	}

	/// <summary>
	/// The last open level of the last open campaign, or null when no campaign is open. The count
	/// stops at the campaign's last level once its levels are known.
	/// </summary>
	public static CampaignLevelIndex GetMaxUnlockedLevelAndCampaign()
	{
		Campaign campaign = GetMaxUnlockedCampaign();
		if (campaign == Campaign.None)
		{
			return null;
		}
		int count = The.campaignSetup.GetCampaign(campaign).Levels.Count;
		int index = 1;
		while ((count == 0 || index < count) && IsOpen(GetLevelUnlockState(campaign, index + 1)))
		{
			index++;
		}
		return new CampaignLevelIndex(campaign, index);
	}

	/// <summary>
	/// Loads the campaign's map when it is open; else shows its unlock popup, which starts it again
	/// once it opens.
	/// </summary>
	public static void StartCampaign(Campaign campaign)
	{
		if (!IsOpen(GetCampaignUnlockState(campaign)))
		{
			CampaignUnlockPopup.ShowPopup(campaign, () => StartCampaign(campaign), null, true);
			return;
		}
		The.scenesLogic.LoadMap(campaign);
	}

	public static void StartMaxCampaign()
	{
		StartCampaign(GetMaxUnlockedCampaign());
	}

	static bool IsOpen(UnlockState state)
	{
		return state == UnlockState.Unlocked || state == UnlockState.RequirementsMetUnlocked;
	}

	/// <summary>
	/// Finished means the campaign has levels and every one is completed.
	/// </summary>
	static bool IsCampaignCompleted(Campaign campaign)
	{
		CampaignConfig config = The.campaignSetup.GetCampaign(campaign);
		if (config == null || config.Levels.Count == 0)
		{
			return false;
		}
		foreach (LevelConfigAbstract level in config.Levels)
		{
			if (!IsLevelCompleted(level))
			{
				return false;
			}
		}
		return true;
	}

	static bool HasRequirements(LevelRequirements r)
	{
		return r != null && (r.IsRuby() || r.IsFriends() || r.IsStars() || r.IsArtifact() || r.IsKeys() || r.IsTime() || r.IsVip());
	}
}
