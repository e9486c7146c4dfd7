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
}

/// <summary>
/// A product's price set by the server.
/// </summary>
public class CustomPrice {
	public string productId;
	public int price;

	public CustomPrice() {}

	public static CustomPrice DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new CustomPrice();
		ret.productId = source.GetString("productId");
		ret.price = (int)source.GetLong("price");
		return ret;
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
}

/// <summary>
/// Wealth changes kept until they are reported.
/// </summary>
public class TransactionContainer {
	public List<Transaction> transactions = new List<Transaction>();

	public TransactionContainer() {}

	public static TransactionContainer DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new TransactionContainer();
		ret.transactions = RecordJson.ReadList(source, "transactions", Transaction.DeserializeJson) ?? ret.transactions;
		return ret;
	}
}

/// <summary>
/// Reports wealth changes to the server.
/// </summary>
public class ReportTransactionsRequest {
	public List<Transaction> transactions = new List<Transaction>();

	public ReportTransactionsRequest() {}

	public static ReportTransactionsRequest DeserializeJson(JsonObject source) {
		if (source == null) {
			return null;
		}
		var ret = new ReportTransactionsRequest();
		ret.transactions = RecordJson.ReadList(source, "transactions", Transaction.DeserializeJson) ?? ret.transactions;
		return ret;
	}
}
