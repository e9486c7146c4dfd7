using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The state of a purchase: paid is set only when the payment went through.
/// </summary>
public class Payment {
	public string productId;
	public bool paid;
	public int price;

	public Payment() {}

	public static Payment Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Payment DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new Payment();
		ret.productId = source.GetString("productId");
		ret.paid = source.GetBoolean("paid");
		ret.price = (int)source.GetLong("price");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "Payment");
		if (productId != null) t.Add("productId", productId);
		t.Add("paid", new JSONValue(paid));
		if (price != 0) t.Add("price", (long)price);
		return t;
	}
}

/// <summary>
/// A product's price set by the server.
/// </summary>
public class CustomPrice {
	public string productId;
	public int price;

	public CustomPrice() {}

	public static CustomPrice Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static CustomPrice DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new CustomPrice();
		ret.productId = source.GetString("productId");
		ret.price = (int)source.GetLong("price");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "CustomPrice");
		if (productId != null) t.Add("productId", productId);
		if (price != 0) t.Add("price", (long)price);
		return t;
	}
}

/// <summary>
/// One change of the player's wealth, with its Unix time in milliseconds.
/// </summary>
public class Transaction {
	public WealthType resource;
	public int amount;
	public TransactionType type;
	public long time;

	public Transaction() {}

	public static Transaction Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Transaction DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new Transaction();
		Enum.TryParse(source.GetString("resource"), out ret.resource);
		ret.amount = (int)source.GetLong("amount");
		Enum.TryParse(source.GetString("type"), out ret.type);
		ret.time = source.GetLong("time");
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "Transaction");
		t.Add("resource", resource.ToString());
		if (amount != 0) t.Add("amount", (long)amount);
		t.Add("type", type.ToString());
		if (time != 0L) t.Add("time", time);
		return t;
	}
}

/// <summary>
/// Wealth changes kept until they are reported.
/// </summary>
public class TransactionContainer {
	public List<Transaction> transactions = new List<Transaction>();

	public TransactionContainer() {}

	public static TransactionContainer Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static TransactionContainer DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new TransactionContainer();
		ret.transactions = RecordJson.ReadList(source, "transactions", Transaction.DeserializeJson) ?? ret.transactions;
		return ret;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "TransactionContainer");
		RecordJson.WriteList(t, "transactions", transactions, x => x.SerializeJson());
		return t;
	}
}

/// <summary>
/// Reports wealth changes to the server.
/// </summary>
public class ReportTransactionsRequest : AbstractRequest {
	public List<Transaction> transactions = new List<Transaction>();

	public ReportTransactionsRequest() {}

	public static ReportTransactionsRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static ReportTransactionsRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new ReportTransactionsRequest();
		ret.transactions = RecordJson.ReadList(source, "transactions", Transaction.DeserializeJson) ?? ret.transactions;
		return ret;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		var t = new JsonObject();
		t.Add("_t", "ReportTransactionsRequest");
		RecordJson.WriteList(t, "transactions", transactions, x => x.SerializeJson());
		return t;
	}

	public override string url { get { return "transactions/report"; } }
}
