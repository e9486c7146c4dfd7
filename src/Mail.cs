/*
 * Defines a mailbox entry and the reward lines inside it, with JSON round-tripping for both. A
 * MailboxItem built with its full constructor parses its data string at once to fill items,
 * message and sender. One read by DeserializeJson instead takes items, message and sender from
 * their own keys and leaves data unparsed. Each SerializeJson writes a "_t" tag and skips null or
 * zero fields, and MailboxItem nests each BonusItem's own JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

public class MailboxItem
{
    public string id;
    public GiftType type;
    public string senderUid;
    public string data;
    /// <summary>
    /// Compared against Utils.UnixTimeMillis() in Expired, so it is held in the same unit as that
    /// call.
    /// </summary>
    public long expires;

    public List<BonusItem> items;
    public string message;
    public string sender;

    public MailboxItem(string id, GiftType type, string senderUid, string data, long expires)
    {
        this.id = id;
        this.type = type;
        this.senderUid = senderUid;
        this.data = data;
        this.expires = expires;
        ParseData(data);
    }

    public MailboxItem()
    {
    }

    /// <summary>
    /// With a data string, data is decoded as an object whose "items" array gives type, amount and
    /// item for each entry, with message and sender at the top level. With null or empty data, the
    /// list instead holds one item named after the gift type, with amount 1.
    /// </summary>
    private void ParseData(string data)
    {
        if (!string.IsNullOrEmpty(data ))
        {
            items = new List<BonusItem>();
            var parsed = (Hashtable)JSON.JsonDecode(data);
            // If decoding gives null, items stays an empty list and message and sender stay null.
            if(parsed != null)
            {
                foreach (Hashtable x in (IEnumerable)parsed["items"])
                {
                    BonusItem item = new BonusItem
                    {
                        type = (string)x["type"],
                        amount = (int)x["amount"],
                        item = (string)x["item"]
                    };
                    items.Add(item);
                }

                message = (string)parsed["message"];
                sender = (string)parsed["sender"];
            }

        }
        else
        {
            items = new List<BonusItem>();
            items.Add(new BonusItem
                {
                    type = this.type.ToString(),
                    amount = 1,
                    item = string.Empty
                });
        }
    }

    public bool Expired()
    {
        // Strictly less than, so an item whose expiry equals the current millisecond is not yet
        // expired.
        return expires < Utils.UnixTimeMillis();
    }

    public static MailboxItem Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static MailboxItem DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        MailboxItem ret = new MailboxItem();
        ret.id = source.GetString("id");
        // LIFE is the fallback when "type" is empty or fails to parse; a parse error is logged and
        // not rethrown.
        ret.type = GiftType.LIFE;
        try
        {
            // The name was written through Utils.EncodeNonAsciiCharacters in SerializeJson, so it
            // is decoded before Enum.Parse.
            var value = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
            if (value != string.Empty)
            {
                ret.type = (GiftType) Enum.Parse(typeof (GiftType), value);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Enum parse error " + e);
        }

        ret.senderUid = source.GetString("senderUid");
        ret.data = source.GetString("data");
        ret.expires = source.GetLong("expires");
        JSONArray items = source.GetArray("items");
        // items stays null when the key is absent, unlike the constructor path, which always
        // creates a list.
        if (items != null)
        {
            ret.items = new List<BonusItem>();
            foreach (JSONValue item in items)
            {
                ret.items.Add(BonusItem.DeserializeJson(item.Obj));
            }
        }
        ret.message = source.GetString("message");
        ret.sender = source.GetString("sender");

        return ret;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();

        json.Add("_t", new JSONValue("MailboxItem"));
        if (id != null)
        {
            json.Add("id", new JSONValue(id));
        }
        // type is always written, even at its default value, unlike the other fields.
        json.Add("type", new JSONValue(Utils.EncodeNonAsciiCharacters(type.ToString())));
        if (senderUid != null)
        {
            json.Add("senderUid", new JSONValue(senderUid));
        }
        if (data != null)
        {
            json.Add("data", new JSONValue(data));
        }
        if (expires != 0)
        {
            json.Add("expires", new JSONValue(expires));
        }
        if (items != null)
        {
            JSONArray jsonItems = new JSONArray();
            foreach (BonusItem e in this.items)
            {
                if (e != null)
                {
                    jsonItems.Add(e.SerializeJson());
                }
                else
                {
                    // A null list entry is kept as a JSON null so the array keeps its length and
                    // order.
                    jsonItems.Add(new JSONValue((JsonObject) null));
                }
            }
            json.Add("items", new JSONValue(jsonItems));
        }
        if (message != null)
        {
            json.Add("message", new JSONValue(message));
        }
        if (sender != null)
        {
            json.Add("sender", new JSONValue(sender));
        }
        return json;
    }


}


/// <summary>
/// One reward line: a type name, an optional item name and a count.
/// </summary>
public class BonusItem
{
    public string type;
    public string item;
    public int amount;

    public BonusItem()
    {
    }

    public static BonusItem Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusItem DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        BonusItem ret = new BonusItem();
        ret.type = source.GetString("type");
        ret.item = source.GetString("item");
        // The amount is read as a long and narrowed to int; a value outside int range wraps in the
        // cast.
        ret.amount = (int) source.GetLong("amount");
        return ret;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", new JSONValue("BonusItem"));

        if (type != null)
        {
            json.Add("type", new JSONValue(type));
        }
        if (item != null)
        {
            json.Add("item", new JSONValue(item));
        }
        // A zero amount is left out of the JSON.
        if (amount != 0)
        {
            json.Add("amount", new JSONValue(amount));
        }

        return json;
    }
}
