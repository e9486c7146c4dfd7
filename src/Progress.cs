/*
 * Holds the player's save as four keyed tables and turns it into JSON and back. ProgressAbstract
 * owns the tables and creates campaign entries on first use. Progress writes each table as a JSON
 * object keyed by the enum name or friend key, and reads it back by parsing those names. Each
 * booster and campaign entry is wrapped in paired PintHelper push and pop calls, so the member
 * path (table, then key) is set while that entry is written or read.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The player's save: boosters, invited friends, progress per campaign and the rewards received.
/// </summary>
public abstract class ProgressAbstract
{
	public DictionaryFixed<SpellKind, pint> Boosters = new DictionaryFixed<SpellKind, pint>();
	public Dictionary<string, FriendInvitation> InvitedFriends = new Dictionary<string, FriendInvitation>();
	public DictionaryFixed<Campaign, CampaignProgress> campaigns = new DictionaryFixed<Campaign, CampaignProgress>();
	public DictionaryFixed<BonusKind, RewardsStatus> rewards = new DictionaryFixed<BonusKind, RewardsStatus>();

	/// <summary>
	/// Creates an empty entry on first use.
	/// </summary>
	public CampaignProgress GetCampaignProgress(Campaign campaign)
	{
		CampaignProgress res;
		if (!campaigns.TryGetValue(campaign, out res))
		{
			// The new entry is stored, so later calls return the same instance and changes to it
			// reach the next save.
			res = new CampaignProgress();
			campaigns.Add(campaign, res);
		}
		return res;
	}

	public int GetInvitedFriendsCount()
	{
		return InvitedFriends.Count;
	}

	public abstract string Serialize();
}

public class Progress : ProgressAbstract
{
	public static Progress Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Progress DeserializeJson(JsonObject source)
	{
		// A null source gives null rather than an empty save, so callers must check.
		if (source == null)
		{
			return null;
		}
		var res = new Progress();
		PintHelper.PushMemberName("Boosters");
		// A missing table reads as an empty object, which leaves that table empty.
		foreach (var entry in source.GetObject("Boosters") ?? new JsonObject())
		{
			PintHelper.PushMemberName(entry.Key);
			// Enum.Parse throws for a key that is not a SpellKind name, which stops the whole
			// load.
			res.Boosters.Add((SpellKind)Enum.Parse(typeof(SpellKind), entry.Key), pint.Parse(entry.Value));
			PintHelper.PopMemberName();
		}
		PintHelper.PopMemberName();
		foreach (var entry in source.GetObject("InvitedFriends") ?? new JsonObject())
		{
			res.InvitedFriends.Add(entry.Key, FriendInvitation.DeserializeJson(entry.Value.Obj));
		}
		PintHelper.PushMemberName("campaigns");
		foreach (var entry in source.GetObject("campaigns") ?? new JsonObject())
		{
			PintHelper.PushMemberName(entry.Key);
			res.campaigns.Add((Campaign)Enum.Parse(typeof(Campaign), entry.Key), CampaignProgress.DeserializeJson(entry.Value.Obj));
			PintHelper.PopMemberName();
		}
		PintHelper.PopMemberName();
		foreach (var entry in source.GetObject("rewards") ?? new JsonObject())
		{
			res.rewards.Add((BonusKind)Enum.Parse(typeof(BonusKind), entry.Key), RewardsStatus.DeserializeJson(entry.Value.Obj));
		}
		return res;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var t = new JsonObject();
		t.Add("_t", "Progress");
		var boosters = new JsonObject();
		PintHelper.PushMemberName("Boosters");
		foreach (var entry in Boosters)
		{
			PintHelper.PushMemberName(entry.Key.ToString());
			// Values are written with EncryptForSave under the path "Boosters" then the key name.
			// DeserializeJson reads them with pint.Parse under the same path.
			boosters.Add(entry.Key.ToString(), entry.Value.EncryptForSave());
			PintHelper.PopMemberName();
		}
		PintHelper.PopMemberName();
		t.Add("Boosters", boosters);
		var friends = new JsonObject();
		foreach (var entry in InvitedFriends)
		{
			friends.Add(entry.Key, entry.Value.SerializeJson());
		}
		t.Add("InvitedFriends", friends);
		var campaignsJson = new JsonObject();
		PintHelper.PushMemberName("campaigns");
		foreach (var entry in campaigns)
		{
			PintHelper.PushMemberName(entry.Key.ToString());
			campaignsJson.Add(entry.Key.ToString(), entry.Value.SerializeJson());
			PintHelper.PopMemberName();
		}
		// This pop must match the push of "campaigns" above; a missing pop would leave the path
		// wrong for every later pint.
		PintHelper.PopMemberName();
		t.Add("campaigns", campaignsJson);
		var rewardsJson = new JsonObject();
		foreach (var entry in rewards)
		{
			rewardsJson.Add(entry.Key.ToString(), entry.Value.SerializeJson());
		}
		t.Add("rewards", rewardsJson);
		return t;
	}
}
