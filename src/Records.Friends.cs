using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// A friend as the server and the social network know it. The gift types asked of this friend
/// are kept for the session only, so each type is asked once.
/// </summary>
public class FriendInfo {
	public string uid;
	public string name;
	public string lastName;
	public string photo;
	public bool online;
	public List<GiftType> requested = new List<GiftType>();

	public FriendInfo() {}

	public bool CanRequest(GiftType type) {
		return !requested.Contains(type);
	}

	public string GetFullName() {
		return string.IsNullOrEmpty(lastName) ? name : name + " " + lastName;
	}

	public override string ToString() {
		return string.Format("FriendInfo({0}, {1}, online: {2})", uid, GetFullName(), online);
	}

	public static FriendInfo DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new FriendInfo();
		ret.uid = source.GetString("uid");
		ret.name = source.GetString("name");
		ret.lastName = source.GetString("lastName");
		ret.photo = source.GetString("photo");
		ret.online = source.GetBoolean("online");
		return ret;
	}
}

/// <summary>
/// Answer with one friend's info.
/// </summary>
public class FriendInfoResponse {
	public FriendInfo friend;

	public FriendInfoResponse() {}

	public static FriendInfoResponse DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new FriendInfoResponse();
		ret.friend = FriendInfo.DeserializeJson(source.GetObject("friend"));
		return ret;
	}
}

/// <summary>
/// Asks for one player's info by uid.
/// </summary>
public class GetFriendInfoRequest {
	public string uid;

	public GetFriendInfoRequest() {}
	public GetFriendInfoRequest(string uid) {
		this.uid = uid;
	}

	public static GetFriendInfoRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new GetFriendInfoRequest(source.GetString("uid"));
	}
}

/// <summary>
/// The friends that play the game.
/// </summary>
public class GetFriendsResponse {
	public List<FriendInfo> friends = new List<FriendInfo>();

	public GetFriendsResponse() {}

	public static GetFriendsResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static GetFriendsResponse DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new GetFriendsResponse();
		ret.friends = RecordJson.ReadList(source, "friends", FriendInfo.DeserializeJson) ?? ret.friends;
		return ret;
	}
}

/// <summary>
/// One social network friend to sync with the server; sent inside a SyncFriendsRequest.
/// </summary>
public class SyncFriend : AbstractRequest {
	public string userId;
	public string nickname;
	public string photoUrl;
	public string country;
	public string language;

	public SyncFriend() {}
	public SyncFriend(string userId, string nickname, string photoUrl, string country, string language) {
		this.userId = userId;
		this.nickname = nickname;
		this.photoUrl = photoUrl;
		this.country = country;
		this.language = language;
	}

	public static SyncFriend DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new SyncFriend(source.GetString("userId"), source.GetString("nickname"), source.GetString("photoUrl"),
			source.GetString("country"), source.GetString("language"));
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SyncFriend");
		if (userId != null) t.Add("userId", userId);
		if (nickname != null) t.Add("nickname", nickname);
		if (photoUrl != null) t.Add("photoUrl", photoUrl);
		if (country != null) t.Add("country", country);
		if (language != null) t.Add("language", language);
		return t;
	}

	public override string url { get { return "friends/sync"; } }
}

/// <summary>
/// Wrapper of a friend sync: the SyncFriend requests go along with it.
/// </summary>
public class SyncFriendsRequest : AbstractRequest {
	public string network;

	public SyncFriendsRequest() {}

	/// <summary>
	/// Returns the request wrapped by Server, not the bare request.
	/// </summary>
	public static AbstractRequest CreateSyncFriendsRequest(string network) {
		var request = new SyncFriendsRequest();
		request.network = network;
		return Server.WrapRequest(request);
	}

	public static SyncFriendsRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SyncFriendsRequest();
		ret.network = source.GetString("network");
		return ret;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SyncFriendsRequest");
		if (network != null) t.Add("network", network);
		return t;
	}

	public override string url { get { return "friends/sync"; } }
}

/// <summary>
/// The player's own info shown to friends.
/// </summary>
public class SyncMyInfoRequest : AbstractRequest {
	public string nickname;
	public string photoUrl;
	public string country;
	public int level;
	public string language;

	public SyncMyInfoRequest() {}
	public SyncMyInfoRequest(string nickname, string photoUrl, string country, int level, string language) {
		this.nickname = nickname;
		this.photoUrl = photoUrl;
		this.country = country;
		this.level = level;
		this.language = language;
	}

	public static SyncMyInfoRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new SyncMyInfoRequest(source.GetString("nickname"), source.GetString("photoUrl"), source.GetString("country"),
			(int)source.GetLong("level"), source.GetString("language"));
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SyncMyInfoRequest");
		if (nickname != null) t.Add("nickname", nickname);
		if (photoUrl != null) t.Add("photoUrl", photoUrl);
		if (country != null) t.Add("country", country);
		if (level != 0) t.Add("level", (long)level);
		if (language != null) t.Add("language", language);
		return t;
	}

	public override string url { get { return "myinfo/sync"; } }
}

/// <summary>
/// Asks which of the given social network ids play the game.
/// </summary>
public class IsFriendsRegisteredRequest {
	public List<string> friends = new List<string>();

	public IsFriendsRegisteredRequest() {}

	public static IsFriendsRegisteredRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new IsFriendsRegisteredRequest();
		ret.friends = RecordJson.ReadStrings(source, "friends") ?? ret.friends;
		return ret;
	}
}

/// <summary>
/// Asks which of the given friends are online.
/// </summary>
public class IsFriendsOnlineRequest {
	public List<string> friends = new List<string>();

	public IsFriendsOnlineRequest() {}

	public static IsFriendsOnlineRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new IsFriendsOnlineRequest();
		ret.friends = RecordJson.ReadStrings(source, "friends") ?? ret.friends;
		return ret;
	}
}

/// <summary>
/// Gives, accepts or rejects a gift between players. action picks the endpoint ("give", "accept"
/// or "reject") and is not part of the JSON; giftId is null when giving.
/// </summary>
public class GiftRequest : AbstractRequest {
	public string action = "give";
	public List<string> friends = new List<string>();
	public GiftType type;
	public string giftId;
	public string data;

	public GiftRequest() {}
	public GiftRequest(string action, List<string> friends, GiftType type, string giftId, string data) {
		this.action = action;
		this.friends = friends;
		this.type = type;
		this.giftId = giftId;
		this.data = data;
	}

	public static GiftRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new GiftRequest();
		ret.friends = RecordJson.ReadStrings(source, "friends") ?? ret.friends;
		if (!Enum.TryParse(source.GetString("type"), out ret.type)) {
			ret.type = GiftType.LIFE;
		}
		ret.giftId = source.GetString("giftId");
		ret.data = source.GetString("data");
		return ret;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "GiftRequest");
		RecordJson.WriteStrings(t, "friends", friends);
		t.Add("type", type.ToString());
		if (giftId != null) t.Add("giftId", giftId);
		if (data != null) t.Add("data", data);
		return t;
	}

	public override string url { get { return "gift/" + action; } }
}

/// <summary>
/// A gift or gift request from another player: uid is the sender. A missing or unknown type reads
/// as LIFE.
/// </summary>
public class GiftResponse {
	public string id;
	public string uid;
	public GiftType type = GiftType.LIFE;
	public string data;

	public GiftResponse() {}

	public static GiftResponse DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new GiftResponse();
		ret.id = source.GetString("id");
		ret.uid = source.GetString("uid");
		if (!Enum.TryParse(source.GetString("type"), out ret.type)) {
			ret.type = GiftType.LIFE;
		}
		ret.data = source.GetString("data");
		return ret;
	}
}
