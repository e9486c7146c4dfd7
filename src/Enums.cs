// Enum names are saved, sent to the server and used as localization keys and sprite names:
// do not rename members. Declaration order matters where noted.

/// <summary>FirstCampaign must be 1: world map scenes and level sorting use the value.</summary>
public enum Campaign
{
	None = 0,
	FirstCampaign = 1,
	SecondCampaign,
	ThirdCampaign,
	FourthCampaign,
	Update
}

public enum SpellKind
{
	None,
	TimeFreeze,
	Shuffle,
	Joker,
	Mega,
	Killer,
	AddMoves,
	AddTime
}

public enum WealthType
{
	RUBIES,
	LIVES,
	UNLIMITED_LIVES,
	PREMIUM_ACCOUNT
}

/// <summary>The first member is the reward of friend events that name no type.</summary>
public enum RewardType
{
	RUBIES,
	GOLD,
	ITEM,
	LIFE,
	STARS,
	UNLIMITED_LIVES,
	BOOSTER
}

/// <summary>The zero member is a message that may come from no friend (the game itself).</summary>
public enum GiftType
{
	MESSAGE = 0,
	LIFE,
	GIFT,
	ACCEPT,
	REJECT,
	UNLOCK,
	UNLOCK_ACCEPTED
}

public enum LostCondition
{
	ManualLost,
	Moves,
	Timer
}

public enum LoseConditionForLevelArrange
{
	Unknown,
	Moves,
	Timer
}

public enum WinCondition
{
	Default,
	Scores
}

/// <summary>Every member after Locked counts as unlocked.</summary>
public enum LevelStatus
{
	Unknown,
	Locked,
	Unlocked,
	Completed
}

public enum UnlockState
{
	Locked,
	Unlocked,
	RequirementsNotMet,
	RequirementsMet,
	RequirementsMetUnlocked
}

public enum BonusKind
{
	Event10,
	Event20,
	Event40,
	VipBonusRubies,
	ChainedBonus,
	RegistrationBonus,
	TestEvent1,
	TestEvent2,
	TestEvent3,
	TestEvent4
}

public enum BonusType
{
	ONE_TIME,
	PER_DAY,
	PER_DAY_CHAINED,
	REFERRAL,
	VIP
}

/// <summary>Names are the product ids of the store.</summary>
public enum PurchaseKind
{
	rubies_100,
	rubies_550,
	premium_account
}

public enum ArtifactKind
{
	None,
	RubyRing,
	UnlockerRuby
}

public enum MonsterKind
{
	None
}

public enum Race
{
	None
}

public enum DifficultyLevel
{
	Easy,
	Normal,
	Hard
}

public enum BuildTargetGroupDaldeRio
{
	Unknown,
	Standalone,
	WebPlayer,
	Android,
	iOS
}

public enum Language
{
	English,
	Korean
}

public enum PartnerKind
{
	Nopay,
	Kakao,
	KakaoUnauthorized
}

public enum TransactionType
{
	BonusIncome,
	ConvertRubies,
	ConvertRubiesToKeys,
	LifeGift,
	LifeRegeneration,
	LifeLost,
	Purchase
}

public enum StatisticsKind
{
	PHP
}

public enum GameKind
{
	None,
	Campaign,
	Editor,
	DEMO
}

public enum Flag
{
	DynamicDifficulty,
	MULTIPLE_WORLDMAPS
}

public enum PrefsKind
{
	levelsVersion,
	EnableNotifications,
	noads,
	DebugRandomKakaoUserId,
	mailbox_prefs,
	auth_info
}

/// <summary>Declaration order is the editor's tab order; tabs after Edit need a loaded level.</summary>
public enum LevelEditorMenu
{
	Help,
	Create,
	Load,
	Publish,
	Play,
	Quit,
	Edit
}

public enum Icons
{
	Accept,
	Gift,
	Gold,
	Key,
	Life,
	LifeUnlimited,
	Mail,
	Reject,
	Ruby,
	Star,
	Warning
}

public enum IconSize
{
	Normal
}

public enum ResourceType
{
	Campaigns,
	Life,
	Mail,
	Star
}

public enum MusicTrackKind
{
	Map
}

public enum VersusImageKind
{
	Small
}

public enum WidgetState
{
	Normal,
	Active,
	Passive
}

public enum ShareActionTypes
{
	Win
}
