using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Login request: the player's id in a network (e.g. "KAKAO"). Subclasses add their own fields to
/// the same JSON, tagged with their own class name.
/// </summary>
public class AuthRequest : AbstractRequest {
	public string uid;
	public string network;

	public AuthRequest() {}
	public AuthRequest(string uid, string network) {
		this.uid = uid;
		this.network = network;
	}

	public static AuthRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return Read(new AuthRequest(), source);
	}

	protected static T Read<T>(T ret, JsonObject source) where T : AuthRequest {
		ret.uid = source.GetString("uid");
		ret.network = source.GetString("network");
		return ret;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public virtual JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", GetType().Name);
		if (uid != null) t.Add("uid", uid);
		if (network != null) t.Add("network", network);
		return t;
	}

	public override string url { get { return "auth"; } }
}

/// <summary>
/// Login request carrying extra JSON text for the server (e.g. {"blockRequests":false}).
/// </summary>
public class AuthRequestWithData : AuthRequest {
	public string data;

	public AuthRequestWithData() {}
	public AuthRequestWithData(string uid, string network, string data) : base(uid, network) {
		this.data = data;
	}

	public new static AuthRequestWithData DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		AuthRequestWithData ret = Read(new AuthRequestWithData(), source);
		ret.data = source.GetString("data");
		return ret;
	}

	public override JsonObject SerializeJson() {
		JsonObject t = base.SerializeJson();
		if (data != null) t.Add("data", data);
		return t;
	}
}

/// <summary>
/// Login of this device's user id.
/// </summary>
public class DeviceAuthRequest : AuthRequestWithData {
	public DeviceAuthRequest() {}
	public DeviceAuthRequest(string uid, string network, string jsonData) : base(uid, network, jsonData) {}
}

/// <summary>
/// The account the server logged in; newAccount is set when it was created by this login.
/// </summary>
public class LoginToken {
	public string uid;
	public string token;
	public bool newAccount;

	public LoginToken() {}

	public static LoginToken DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new LoginToken();
		ret.uid = source.GetString("uid");
		ret.token = source.GetString("token");
		ret.newAccount = source.GetBoolean("newAccount");
		return ret;
	}
}

/// <summary>
/// Request for the player's info.
/// </summary>
public class PlayerInfoRequest {
	public PlayerInfoRequest() {}

	public static PlayerInfoRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new PlayerInfoRequest();
	}
}

/// <summary>
/// Answer to a login: the account, the bonuses and gifts waiting for the player and the wealth
/// kept by the server. Missing lists read as empty lists.
/// </summary>
public class PlayerInfoResponse {
	public LoginToken loginToken;
	public List<BonusResponse> bonuses = new List<BonusResponse>();
	public List<GiftResponse> gifts = new List<GiftResponse>();
	public ServerSynchronizedWealth wealth;

	public PlayerInfoResponse() {}

	public static PlayerInfoResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static PlayerInfoResponse DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new PlayerInfoResponse();
		ret.loginToken = LoginToken.DeserializeJson(source.GetObject("loginToken"));
		ret.bonuses = RecordJson.ReadList(source, "bonuses", BonusResponse.DeserializeJson) ?? ret.bonuses;
		ret.gifts = RecordJson.ReadList(source, "gifts", GiftResponse.DeserializeJson) ?? ret.gifts;
		ret.wealth = ServerSynchronizedWealth.DeserializeJson(source.GetObject("wealth"));
		return ret;
	}
}

/// <summary>
/// The login kept on the device, so the next start knows who logged in and where.
/// </summary>
public class AuthorizationInfo {
	public string uid;
	public string network;

	public AuthorizationInfo() {}
	public AuthorizationInfo(string uid, string network) {
		this.uid = uid;
		this.network = network;
	}

	public static AuthorizationInfo DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new AuthorizationInfo(source.GetString("uid"), source.GetString("network"));
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "AuthorizationInfo");
		if (uid != null) t.Add("uid", uid);
		if (network != null) t.Add("network", network);
		return t;
	}
}

/// <summary>
/// An error answered by the server (wire name "Error").
/// </summary>
public class ErrorException : Exception {
	public string message;

	public ErrorException() {}
	public ErrorException(string message) : base(message) {
		this.message = message;
	}

	public static ErrorException DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new ErrorException(source.GetString("message"));
	}
}

/// <summary>
/// An error report sent to support; critical marks errors that stopped the game.
/// </summary>
public class ErrorRequest : AbstractRequest {
	public string message;
	public bool critical;

	public ErrorRequest() {}
	public ErrorRequest(string message, bool critical) {
		this.message = message;
		this.critical = critical;
	}

	public static ErrorRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new ErrorRequest(source.GetString("message"), source.GetBoolean("critical"));
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "ErrorRequest");
		if (message != null) t.Add("message", message);
		t.Add("critical", new JSONValue(critical));
		return t;
	}

	public override string url { get { return "support"; } }
}
