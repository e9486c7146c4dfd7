using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// A time-limited event, from start to end in Unix milliseconds.
/// </summary>
public class SpecialEvent {
	public string id;
	public long start;
	public long end;

	public SpecialEvent() {}

	public static SpecialEvent DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SpecialEvent();
		ret.id = source.GetString("id");
		ret.start = source.GetLong("start");
		ret.end = source.GetLong("end");
		return ret;
	}
}

/// <summary>
/// An event offering a challenge.
/// </summary>
public class ChallengeEvent {
	public Challenge challenge;

	public ChallengeEvent() {}

	public static ChallengeEvent DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new ChallengeEvent();
		ret.challenge = Challenge.DeserializeJson(source.GetObject("challenge"));
		return ret;
	}
}

/// <summary>
/// The reward for watching a video ad.
/// </summary>
public class VideoAdEvent {
	public Reward reward;

	public VideoAdEvent() {}

	public static VideoAdEvent DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new VideoAdEvent();
		ret.reward = Reward.DeserializeJson(source.GetObject("reward"));
		return ret;
	}
}

/// <summary>
/// The version and number of the levels the server holds.
/// </summary>
public class LevelsStatus {
	public int version;
	public int count;

	public LevelsStatus() {}

	public static LevelsStatus DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new LevelsStatus();
		ret.version = (int)source.GetLong("version");
		ret.count = (int)source.GetLong("count");
		return ret;
	}
}

/// <summary>
/// A campaign and its number of levels.
/// </summary>
public class CampaignInfo {
	public Campaign campaign = Campaign.None;
	public int levels;

	public CampaignInfo() {}

	public static CampaignInfo DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new CampaignInfo();
		if (!Enum.TryParse(source.GetString("campaign"), out ret.campaign)) {
			ret.campaign = Campaign.None;
		}
		ret.levels = (int)source.GetLong("levels");
		return ret;
	}
}

/// <summary>
/// An artifact the player owns and how many.
/// </summary>
public class Artifact {
	public ArtifactKind kind = ArtifactKind.None;
	public int amount;

	public Artifact() {}

	public static Artifact DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new Artifact();
		if (!Enum.TryParse(source.GetString("kind"), out ret.kind)) {
			ret.kind = ArtifactKind.None;
		}
		ret.amount = (int)source.GetLong("amount");
		return ret;
	}
}

/// <summary>
/// Where newer levels of a game build can be fetched.
/// </summary>
public class LevelUpdateInfo {
	public string bundleId;
	public int version;
	public string url;

	public LevelUpdateInfo() {}

	public static LevelUpdateInfo DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new LevelUpdateInfo();
		ret.bundleId = source.GetString("bundleId");
		ret.version = (int)source.GetLong("version");
		ret.url = source.GetString("url");
		return ret;
	}
}
