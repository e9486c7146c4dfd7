/*
 * Payment-start request for the "payment" endpoint, holding a type, a source and a language as
 * optional strings. The one-argument constructor sets source and takes the language from
 * Localization.language, leaving type unset. SerializeJson writes the "_t" tag and then only the
 * non-null fields, and DeserializeJson reads the same three keys back.
 */
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;


public class InitPayment : AbstractRequest
{
	public string type;
	public string source;
	public string lang;

	public InitPayment()
    {
	}
    public InitPayment(string source)
    {
        this.source = source;
        this.lang = Localization.language;
    }

    public static InitPayment Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static InitPayment DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		InitPayment ret = new InitPayment();
        ret.type = source.GetString("type");
        ret.source = source.GetString("source");
        ret.lang = source.GetString("lang");
		return ret;
	}

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", new JSONValue("InitPayment"));

        // A null field is left out of the JSON entirely, so a request built from a source alone
        // carries no "type" key.
        if (type != null)
        {
            json.Add("type", new JSONValue(type));
        }
        if (source != null)
        {
            json.Add("source", new JSONValue(source));
        }
        if (lang != null)
        {
            json.Add("lang", new JSONValue(lang));
        }
        return json;
    }

    public override string url
    {
        get { return "payment"; }
    }
}
