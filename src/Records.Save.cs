using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Sends the serialized progress to the server.
/// </summary>
public class SaveProgressRequest : AbstractRequest {
	public string progress;

	public SaveProgressRequest() {}
	public SaveProgressRequest(string progress) {
		this.progress = progress;
	}

	public static SaveProgressRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SaveProgressRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new SaveProgressRequest(source.GetString("progress"));
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SaveProgressRequest");
		if (progress != null) t.Add("progress", progress);
		return t;
	}

	public override string url { get { return "progress/save"; } }
}

/// <summary>
/// The progress the server holds and when it was saved (Unix milliseconds).
/// </summary>
public class SaveProgressState {
	public string progress;
	public long savedAt;

	public SaveProgressState() {}

	public static SaveProgressState Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SaveProgressState DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SaveProgressState();
		ret.progress = source.GetString("progress");
		ret.savedAt = source.GetLong("savedAt");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SaveProgressState");
		if (progress != null) t.Add("progress", progress);
		if (savedAt != 0L) t.Add("savedAt", savedAt);
		return t;
	}
}

/// <summary>
/// Publishes a level made in the editor; level is the level's JSON.
/// </summary>
public class LevelDoneRequest : AbstractRequest {
	public string level;

	public LevelDoneRequest() {}
	public LevelDoneRequest(string level) {
		this.level = level;
	}

	public static LevelDoneRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelDoneRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		return new LevelDoneRequest(source.GetString("level"));
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "LevelDoneRequest");
		if (level != null) t.Add("level", level);
		return t;
	}

	public override string url { get { return "level/publish"; } }
}

/// <summary>
/// A progress snapshot (serialized progress and its Unix time in milliseconds).
/// </summary>
public class P {
	public string progress;
	public long time;

	public P() {}

	public static P Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static P DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new P();
		ret.progress = source.GetString("progress");
		ret.time = source.GetLong("time");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "P");
		if (progress != null) t.Add("progress", progress);
		if (time != 0L) t.Add("time", time);
		return t;
	}
}

/// <summary>
/// A wealth snapshot and its Unix time in milliseconds.
/// </summary>
public class W {
	public ServerSynchronizedWealth wealth;
	public long time;

	public W() {}

	public static W Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static W DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new W();
		ret.wealth = ServerSynchronizedWealth.DeserializeJson(source.GetObject("wealth"));
		ret.time = source.GetLong("time");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "W");
		if (wealth != null) t.Add("wealth", wealth.SerializeJson());
		if (time != 0L) t.Add("time", time);
		return t;
	}
}

/// <summary>
/// A saved progress change waiting to be sent, with its id and Unix time in milliseconds.
/// </summary>
public class SaveTransaction {
	public string id;
	public string progress;
	public long time;

	public SaveTransaction() {}

	public static SaveTransaction Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SaveTransaction DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SaveTransaction();
		ret.id = source.GetString("id");
		ret.progress = source.GetString("progress");
		ret.time = source.GetLong("time");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SaveTransaction");
		if (id != null) t.Add("id", id);
		if (progress != null) t.Add("progress", progress);
		if (time != 0L) t.Add("time", time);
		return t;
	}
}

/// <summary>
/// The saved progress changes in order.
/// </summary>
public class SaveTransactions {
	public List<SaveTransaction> transactions = new List<SaveTransaction>();

	public SaveTransactions() {}

	public static SaveTransactions Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SaveTransactions DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SaveTransactions();
		ret.transactions = RecordJson.ReadList(source, "transactions", SaveTransaction.DeserializeJson) ?? ret.transactions;
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "SaveTransactions");
		RecordJson.WriteList(t, "transactions", transactions, x => x.SerializeJson());
		return t;
	}
}
