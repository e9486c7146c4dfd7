/*
 * Base for a level configuration stored as a component, holding limits, target score, author data
 * and identity. CheckAndFix clamps the stored values into valid ranges. The limit getters then
 * pass the stored time and move limits through GlobalLogic's dynamic difficulty. Subclasses supply
 * scoring, target texts, serialization and a structure hash.
 */
using System;
using UnityEngine;

public abstract class LevelConfigAbstract : MonoBehaviour
{
	public const int AuthorMaxLength = 40;

	public const int AuthorEmailMaxLength = 50;

	public const int DescriptionMaxLength = 200;

	/// <summary>
	/// Uses the config codename, then the index padded to two digits (7 becomes "07"), then the
	/// description in parentheses when there is one.
	/// </summary>
	public virtual string Name
	{
		get
		{
			return string.Format("{0}{1:00}{2}", The.config.codename, this.Index, (!string.IsNullOrEmpty(this.description)) ? (" (" + this.description + ")") : string.Empty);
		}
	}

	public string FullName
	{
		get
		{
			return string.Format("{0} {1} ({2})", this.description, this.author, this.id);
		}
	}

	public Campaign Campaign;

	public Campaign CampaignOriginal;

	public int Index;

	public int IndexOriginal;

	public string author;

	public string authorEmail;

	public string id;

	public string description;

	public WinCondition WinCondition;

	public int TimeLimit;

	public int TargetScore = 100000;

	public int MoveLimit = 50;

	public int version;

	public string IntroScene = string.Empty;

	public override string ToString()
	{
		return string.Concat(new object[]
		{
			this.Campaign,
			" ",
			this.Index,
			" ",
			this.Name
		});
	}

	/// <summary>
	/// Move and time limits are kept non-negative and the target score is kept at least 1. Text
	/// fields are cut to their maximum lengths. A level left with neither limit gets one move, so
	/// it always has a lose condition.
	/// </summary>
	public virtual void CheckAndFix()
	{
		this.MoveLimit = Mathf.Max(0, this.MoveLimit);
		this.TimeLimit = Mathf.Max(0, this.TimeLimit);
		this.TargetScore = Mathf.Max(1, this.TargetScore);
		this.author = Utils.LimitLength(this.author, AuthorMaxLength);
		this.authorEmail = Utils.LimitLength(this.authorEmail, AuthorEmailMaxLength);
		this.description = Utils.LimitLength(this.description, DescriptionMaxLength);
		if (this.WinCondition == WinCondition.Default)
		{
			this.WinCondition = WinCondition.Scores;
		}
		if (!this.IsTimeLimit && !this.IsMoveLimit)
		{
			this.MoveLimit = 1;
		}
	}

	public abstract int GetNeededScoreFor(int stars);

	public string GetLevelName()
	{
		return this.Name;
	}

	public string GetTargetText()
	{
		return string.Format(Localization.Get("TargetScore"), this.TargetScore).Trim();
	}

	public abstract string GetLostTargetText(LostCondition lostCondition);

	public abstract string GetShortTargetText();

	public abstract string GetFullTargetText();

	public virtual bool IsTimeLimit
	{
		get
		{
			return this.TimeLimit > 0;
		}
	}

	public virtual bool IsMoveLimit
	{
		get
		{
			return this.MoveLimit > 0;
		}
	}

	/// <summary>
	/// Both limit getters return the stored limit raised by dynamic difficulty, not the raw field.
	/// </summary>
	internal int GetTimeLimit()
	{
		return GlobalLogic.GetLimitUsingDynamicDifficulty(this, this.TimeLimit);
	}

	internal int GetMoveLimit()
	{
		return GlobalLogic.GetLimitUsingDynamicDifficulty(this, this.MoveLimit);
	}

	/// <summary>
	/// The move limit takes priority over the timer when both are set. Unknown is returned only
	/// when neither limit is set.
	/// </summary>
	public LoseConditionForLevelArrange LoseConditionForLevelArrange
	{
		get
		{
			return (!this.IsMoveLimit) ? ((!this.IsTimeLimit) ? LoseConditionForLevelArrange.Unknown : LoseConditionForLevelArrange.Timer) : LoseConditionForLevelArrange.Moves;
		}
	}

	public int IndexTotal
	{
		get
		{
			return CampaignLevelIndex.GetLevelNumber(this.Campaign, this.Index);
		}
	}

	public abstract string Serialize();

	/// <summary>
	/// Builds a 32-character lowercase hex id from 16 random bytes. The padding keeps small bytes
	/// such as 0x5 at two characters, as "05".
	/// </summary>
	public void AssignRandomUid()
	{
		string uid = string.Empty;
		byte[] bytes = new byte[16];
		for (int i = 0; i < 16; i++)
		{
			bytes[i] = (byte)UnityEngine.Random.Range(0, 256);
			uid += bytes[i].ToString("x").PadLeft(2, '0');
		}
		this.id = uid;
	}

	public Race GetRace()
	{
		return The.campaignSetup.GetCampaign(this.Campaign).Race;
	}

	public virtual string GetWinConditionDescription()
	{
		return string.Format("Level: {0} {1}", this.Index, this.WinCondition);
	}

	/// <summary>
	/// Stamps the version with the current Unix time before each save.
	/// </summary>
	public virtual void BeforeSave()
	{
		this.version = Utils.GetUnixTime();
	}

	public virtual int GetScene()
	{
		return 2;
	}

	public virtual string GetSceneString()
	{
		return string.Empty;
	}

	public void NormalizeName()
	{
		base.transform.name = this.Name;
	}

	public abstract string GetStructureHash();
}
