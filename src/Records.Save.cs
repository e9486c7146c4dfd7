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

	public static SaveProgressState DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SaveProgressState();
		ret.progress = source.GetString("progress");
		ret.savedAt = source.GetLong("savedAt");
		return ret;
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

	public static P DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new P();
		ret.progress = source.GetString("progress");
		ret.time = source.GetLong("time");
		return ret;
	}
}

/// <summary>
/// A wealth snapshot and its Unix time in milliseconds.
/// </summary>
public class W {
	public ServerSynchronizedWealth wealth;
	public long time;

	public W() {}

	public static W DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new W();
		ret.wealth = ServerSynchronizedWealth.DeserializeJson(source.GetObject("wealth"));
		ret.time = source.GetLong("time");
		return ret;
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
}

/// <summary>
/// The saved progress changes in order.
/// </summary>
public class SaveTransactions {
	public List<SaveTransaction> transactions = new List<SaveTransaction>();

	public SaveTransactions() {}

	public static SaveTransactions DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new SaveTransactions();
		ret.transactions = RecordJson.ReadList(source, "transactions", SaveTransaction.DeserializeJson) ?? ret.transactions;
		return ret;
	}
}
