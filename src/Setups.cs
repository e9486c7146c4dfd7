using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CampaignSetupAbstract
{
	public abstract float GetDynamicDifficultyBonus(Campaign campaign, int index);

	public abstract float GetDynamicDifficultyFailInterval(Campaign campaign, int index);

	public abstract Campaign GetPrevCampaign(Campaign campaign);

	public abstract Campaign GetNextCampaign(Campaign campaign);

	public abstract DictionaryFixed<Campaign, CampaignConfig> Campaigns { get; }

	public abstract bool IsUnlockedByDefault(CampaignConfig campaignConfig);

	public abstract LevelRequirements GetRequirement(Campaign campaign, int index);

	/// <summary>Null when the campaign is not in Campaigns.</summary>
	public CampaignConfig GetCampaign(Campaign campaign)
	{
		CampaignConfig config;
		Campaigns.TryGetValue(campaign, out config);
		return config;
	}
}

public abstract class SpellSetupAbstract
{
	/// <summary>Per campaign, the level index from which each spell can be used.</summary>
	public DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>> AvailableSpells;

	/// <summary>A spell not listed for the campaign is never available.</summary>
	public int GetStartLevel(Campaign campaign, SpellKind spellKind)
	{
		DictionaryFixed<SpellKind, int> spells;
		int level;
		if (AvailableSpells.TryGetValue(campaign, out spells) && spells.TryGetValue(spellKind, out level))
		{
			return level;
		}
		return int.MaxValue;
	}
}

/// <summary>
/// Prices in rubies, lives and ruby rewards.
/// </summary>
public class RubySetup
{
	public int MaxLives = 5;
	// One life comes back every this many seconds, up to MaxLives.
	public int LifeRegenerationSeconds = 1800;
	// Rubies per missing life.
	public float LifeToRubyRatio = 2f;
	public int KeyPrice = 3;
	public int CampaignUnlockerPrice = 50;

	// Boosters bought at once, and their price in rubies.
	public DictionaryFixed<SpellKind, int> boosterCounts = new DictionaryFixed<SpellKind, int>
	{
		{ SpellKind.TimeFreeze, 3 }, { SpellKind.Shuffle, 3 }, { SpellKind.Joker, 3 }, { SpellKind.Mega, 3 },
		{ SpellKind.Killer, 3 }, { SpellKind.AddMoves, 1 }, { SpellKind.AddTime, 1 }
	};
	public DictionaryFixed<SpellKind, int> boosterPrices = new DictionaryFixed<SpellKind, int>
	{
		{ SpellKind.TimeFreeze, 8 }, { SpellKind.Shuffle, 6 }, { SpellKind.Joker, 12 }, { SpellKind.Mega, 15 },
		{ SpellKind.Killer, 10 }, { SpellKind.AddMoves, 9 }, { SpellKind.AddTime, 9 }
	};

	public int StartingRubies()
	{
		return 20;
	}

	public int GetBoosterCount(SpellKind spellKind)
	{
		return boosterCounts[spellKind];
	}

	public int GetBoosterPrice(SpellKind spellKind)
	{
		return boosterPrices[spellKind];
	}

	/// <summary>No store pack sells boosters directly, so they are always bought with rubies.</summary>
	public bool UseFastPurchase(SpellKind spellKind, out PurchaseKind purchaseKind)
	{
		purchaseKind = default(PurchaseKind);
		return false;
	}

	public int GetRubyRewardForMissionEveryWin(Campaign campaign, int index)
	{
		return GoldSetup.RubyRewardForMissionEveryWin[campaign].GetIntValue(index);
	}

	public int GetRubyRewardForMissionOnce(Campaign campaign, int index)
	{
		return GoldSetup.RubyRewardForMissionOnce[campaign].GetIntValue(index);
	}
}

/// <summary>
/// A bonus and its rewards; a chained bonus has one reward per day.
/// </summary>
public class Bonus
{
	public List<Reward> rewards;

	public Bonus(params Reward[] rewards)
	{
		this.rewards = new List<Reward>(rewards);
	}

	public Reward GetReward()
	{
		return rewards[0];
	}

	/// <summary>Days past the last reward get the last reward again.</summary>
	public Reward GetReward(int index)
	{
		return rewards[Mathf.Min(index, rewards.Count - 1)];
	}
}

public class BonusSetup
{
	public DictionaryFixed<BonusKind, Bonus> bonuses = new DictionaryFixed<BonusKind, Bonus>
	{
		{ BonusKind.VipBonusRubies, new Bonus(new Reward { rewardType = RewardType.RUBIES, amount = 10 }) },
		{
			BonusKind.ChainedBonus, new Bonus(
				new Reward { rewardType = RewardType.LIFE, amount = 1 },
				new Reward { rewardType = RewardType.RUBIES, amount = 2 },
				new Reward { rewardType = RewardType.BOOSTER, amount = 1, booster = SpellKind.Shuffle.ToString() },
				new Reward { rewardType = RewardType.RUBIES, amount = 5 },
				new Reward { rewardType = RewardType.BOOSTER, amount = 2, booster = SpellKind.Killer.ToString() })
		},
		{ BonusKind.RegistrationBonus, new Bonus(new Reward { rewardType = RewardType.RUBIES, amount = 5 }) }
	};

	/// <summary>Null for a kind with no bonus.</summary>
	public Bonus GetBonus(BonusKind kind)
	{
		Bonus bonus;
		bonuses.TryGetValue(kind, out bonus);
		return bonus;
	}
}

public class PartnerConfig
{
	public bool realMoneyPurchaseDisabled;
	public bool localWealth;
	public bool profilesEnabled;
	public bool keyOptionsEnabled;
	public bool fullMultiplayer;
	public bool multiplayerDisabled;
}

/// <summary>
/// What the partner named in the settings allows.
/// </summary>
public class PartnerSetup
{
	public PartnerConfig currentPartnerConfig;

	public PartnerSetup()
	{
		if (The.config.partner == "KAKAO")
		{
			currentPartnerConfig = new PartnerConfig { localWealth = true, profilesEnabled = true, keyOptionsEnabled = true };
		}
		else
		{
			currentPartnerConfig = new PartnerConfig { localWealth = true };
		}
	}
}

public class LanguageSetup
{
	/// <summary>The language of the texts shown; English when it is none of the game's languages.</summary>
	public Language CurrentLanguage
	{
		get
		{
			Language language;
			return Enum.TryParse(Localization.language, out language) ? language : Language.English;
		}
	}
}
