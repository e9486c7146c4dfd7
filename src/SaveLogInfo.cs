/*
 * Holds a description, a save hash, a creation time and a format number for one log entry, with
 * JSON round-tripping. DeserializeJson reads the four keys and calls OnDeserialized before
 * returning. SerializeJson writes the "_t" tag and skips null strings and zero numbers, and
 * ToString lists all four for logging.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;


public class SaveLogInfo : RequestDecoder<SaveLogInfo>
{
    public string description;
    public string saveHash;
    public long createdAt;
    public int format;

    public SaveLogInfo()
    {
    }

	public static SaveLogInfo Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

    public static SaveLogInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        SaveLogInfo ret = new SaveLogInfo();
        ret.description = source.GetString("description");
        ret.saveHash = source.GetString("saveHash");
        ret.createdAt = source.GetLong("createdAt");
        // The format is read as a long and narrowed to int; a value past int range wraps in the
        // cast.
        ret.format = (int) source.GetLong("format");
        // Runs only after every field is filled, so the hook sees the complete object.
        ret.OnDeserialized();
        return ret;

    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", new JSONValue("SaveLogInfo"));

        if (description != null)
        {
            json.Add("description", new JSONValue(description));
        }
        if (saveHash != null)
        {
            json.Add("saveHash", new JSONValue(saveHash));
        }
        // A zero createdAt or format is left out of the JSON.
        if (createdAt != 0)
        {
            json.Add("createdAt", new JSONValue(createdAt));
        }
        if (format != 0)
        {
            json.Add("format", new JSONValue(format));
        }
        return json;
    }

    public override string ToString()
    {
        return String.Format("Description: {0}, SaveHash: {1}, CreatedAt: {2}, Format: {3}", description, saveHash, createdAt, format);
    }

}
