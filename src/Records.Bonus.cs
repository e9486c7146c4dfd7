using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// A bonus granted by the server. booster and artifact name the SpellKind or ArtifactKind for
/// BOOSTER and ITEM rewards; day is the day of a chained daily bonus.
/// </summary>
public class BonusResponse {
	public string id;
	public BonusType bonusType;
	public RewardType rewardType;
	public int amount;
	public int day;
	public string booster;
	public string artifact;

	public BonusResponse() {}

	public SpellKind GetSpellKind() {
		SpellKind kind;
		return Enum.TryParse(booster, out kind) ? kind : SpellKind.None;
	}

	public ArtifactKind GetArtifactKind() {
		ArtifactKind kind;
		return Enum.TryParse(artifact, out kind) ? kind : ArtifactKind.None;
	}

	public override string ToString() {
		return string.Format("BonusResponse({0}, {1} day {2}: {3} x{4} {5}{6})", id, bonusType, day, rewardType, amount, booster, artifact);
	}

	public static BonusResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static BonusResponse DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new BonusResponse();
		ret.id = source.GetString("id");
		Enum.TryParse(source.GetString("bonusType"), out ret.bonusType);
		Enum.TryParse(source.GetString("rewardType"), out ret.rewardType);
		ret.amount = (int)source.GetLong("amount");
		ret.day = (int)source.GetLong("day");
		ret.booster = source.GetString("booster");
		ret.artifact = source.GetString("artifact");
		return ret;
	}
}

/// <summary>
/// When a bonus of a type was last received, and the day reached for chained bonuses.
/// </summary>
public class BonusHistory {
	public BonusType bonusType;
	public long receivedAt;
	public int day;

	public BonusHistory() {}

	public static BonusHistory DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new BonusHistory();
		Enum.TryParse(source.GetString("bonusType"), out ret.bonusType);
		ret.receivedAt = source.GetLong("receivedAt");
		ret.day = (int)source.GetLong("day");
		return ret;
	}
}

/// <summary>
/// The player's bonus history.
/// </summary>
public class BonusHistoryHolder {
	public List<BonusHistory> history = new List<BonusHistory>();

	public BonusHistoryHolder() {}

	public static BonusHistoryHolder DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new BonusHistoryHolder();
		ret.history = RecordJson.ReadList(source, "history", BonusHistory.DeserializeJson) ?? ret.history;
		return ret;
	}
}

/// <summary>
/// A reward: an amount of a reward type; booster and artifact name the SpellKind or ArtifactKind
/// for BOOSTER and ITEM rewards.
/// </summary>
public class Reward {
	public RewardType rewardType;
	public int amount;
	public string booster;
	public string artifact;

	public Reward() {}

	public override string ToString() {
		return string.Format("{0} x{1}{2}{3}", rewardType, amount, booster != null ? " " + booster : string.Empty,
			artifact != null ? " " + artifact : string.Empty);
	}

	public static Reward DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new Reward();
		Enum.TryParse(source.GetString("rewardType"), out ret.rewardType);
		ret.amount = (int)source.GetLong("amount");
		ret.booster = source.GetString("booster");
		ret.artifact = source.GetString("artifact");
		return ret;
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "Reward");
		t.Add("rewardType", rewardType.ToString());
		if (amount != 0) t.Add("amount", (long)amount);
		if (booster != null) t.Add("booster", booster);
		if (artifact != null) t.Add("artifact", artifact);
		return t;
	}
}

/// <summary>
/// Whether an event's reward has been received.
/// </summary>
public class RewardsStatus {
	public bool received;

	public RewardsStatus() {}

	public bool IsReceived() {
		return received;
	}

	public static RewardsStatus DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new RewardsStatus();
		ret.received = source.GetBoolean("received");
		return ret;
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "RewardsStatus");
		t.Add("received", new JSONValue(received));
		return t;
	}
}

/// <summary>
/// Redeems a gift card or referral code; the server answers with the BonusResponse it grants.
/// </summary>
public class ReferralRequest : AbstractRequest {
	public string code;

	public ReferralRequest() {}
	public ReferralRequest(string code) {
		this.code = code;
	}

	public static ReferralRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new ReferralRequest(source.GetString("code"));
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "ReferralRequest");
		if (code != null) t.Add("code", code);
		return t;
	}

	public override string url { get { return "giftcard"; } }
}
