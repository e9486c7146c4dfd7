/*
 * Describes a target of reaching a level in a campaign for a reward, with an optional expiration,
 * and converts it to and from JSON. The constructor fills a missing expiry with now plus
 * defaultDuration, but JSON loading leaves it null when the date is absent or unparseable. Zero or
 * null fields are omitted on save.
 */
using System;
using System.Globalization;
using Boomlagoon.JSON;
using UnityEngine;

public class Challenge {
	public long id;
	public Campaign campaign;
	public int targetLevel;
	public DateTime? expirationDate;
	public Reward reward;
	
	public bool valid = true;

	public static TimeSpan defaultDuration = TimeSpan.FromHours(1);

	public Challenge() {}
	public Challenge(long id, Campaign campaign, int targetLevel, Reward reward, DateTime? expires)
	{
		this.id = id;
		this.campaign = campaign;
		this.targetLevel = targetLevel;
		this.reward = reward;
		// Example: with expires null at 14:00 local time, expirationDate becomes 15:00 under the
		// one-hour default.
		this.expirationDate = expires.HasValue ? expires.Value : DateTime.Now.Add(defaultDuration);
	}
	
	#region Serialization
	
	public static Challenge Deserialize (string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static Challenge DeserializeJson (JsonObject source)
	{
		if (source == null) {
			return null;
		}
		var res = new Challenge();
		res.id = source.GetLong("id");
		res.campaign = Campaign.None;
		// Campaign starts as None. An empty string keeps None, and an unknown name is logged and
		// also keeps None instead of throwing.
		try {
			var campaignValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
			if (campaignValue != string.Empty) {
				res.campaign = (Campaign)Enum.Parse(typeof(Campaign), campaignValue);
			}
		} catch (Exception e) {
			Debug.LogError("Enum parse error " + e);
		}
		res.targetLevel = (int)source.GetLong("targetLevel");
		// A date that is present but empty or unparseable leaves the field at its default null,
		// the same result as a missing key.
		if (source.ContainsKey("expirationDate")) {
			if (!string.IsNullOrEmpty(source.GetString("expirationDate"))) {
				try {
					res.expirationDate = DateTime.Parse(source.GetString("expirationDate"), CultureInfo.InvariantCulture);
				} catch (FormatException) {
					Debug.Log("Wrong date format: "+source.GetString("expirationDate"));
				}
			}
		} else {
			res.expirationDate = null;
		}
		var reward_json = source.GetObject("reward");
		if (reward_json != null) {
			res.reward = Reward.DeserializeJson(reward_json);
		}
		return res;
	}
	
	public string Serialize ()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson ()
	{
		var t = new JsonObject();
		t.Add("_t", "Challenge");
		if (id != 0L)
		{
			t.Add("id", id);
		}
		t.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString()));
		if (targetLevel != 0)
		{
			t.Add("targetLevel", (long)targetLevel);
		}
		// A zero DateTime is treated like no expiry and is not written.
		if (expirationDate.HasValue && expirationDate != default(DateTime))
		{
			// Written and parsed back in the invariant culture, so saves read the same across locales.
			t.Add("expirationDate", expirationDate.Value.ToString(CultureInfo.InvariantCulture));
		}
		if (reward != null)
		{
			t.Add("reward", reward.SerializeJson());
		}
		return t;
	}

	#endregion

	public bool CanExpire() {
		return expirationDate != null;
	}

	/// <summary>
	/// A challenge with no expiry reports as expired here even though CanExpire is false. The
	/// comparison uses local time, as the constructor does.
	/// </summary>
	public bool IsExpired() {
		return expirationDate == null || expirationDate < System.DateTime.Now;
	}

	public override string ToString ()
	{
		string expires = CanExpire() ? " " + expirationDate : string.Empty;
		return string.Format("Challenge({0}-{1} -> {2}{3})", campaign, targetLevel, reward, expires);
	}
}
