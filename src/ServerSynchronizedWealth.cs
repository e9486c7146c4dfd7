/*
 * Stores resource amounts as pint values, timed enchants by wealth type, the last heart refill
 * time and owned artifacts, and converts them to and from JSON. Parsing and serializing walk the
 * members in the same order under matching member names, and resource values pass through
 * pint.Parse and EncryptForSave. The PlayerWealth methods read and change these fields in memory
 * only, capping lives at The.rubySetup.MaxLives when set or added. WealthEnchant records an
 * optional expiry, and one without a time never expires.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;


/// <summary>
/// Player resources, timed enchants and the last heart refill time, sent to the server. Each
/// Push/PopMemberName pair must stay balanced around the field it names. The artifacts bought are
/// kept here too, so a new wealth holds none.
/// </summary>
public class ServerSynchronizedWealth : RequestDecoder<ServerSynchronizedWealth>, PlayerWealth
{
    
    /// <summary>
    /// Amounts by type, held as pint; Get converts a stored value back to int.
    /// </summary>
    public DictionaryFixed<WealthType, pint> Resources;
    public DictionaryFixed<WealthType, WealthEnchant> enchants = new DictionaryFixed<WealthType, WealthEnchant>();
    public DateTime lastHeartIncrease;
    public List<ArtifactKind> artifacts = new List<ArtifactKind>();
    
    /// <summary>
    /// A new wealth starts with the configured starting rubies and full lives, and its heart time
    /// is the current UTC time.
    /// </summary>
    public ServerSynchronizedWealth()
    {
        Resources = new DictionaryFixed<WealthType, pint>();
        Resources[WealthType.RUBIES] = The.rubySetup.StartingRubies();
        Resources[WealthType.LIVES] = The.rubySetup.MaxLives;
        lastHeartIncrease = DateTime.UtcNow;
    }

	public static ServerSynchronizedWealth Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

    public static ServerSynchronizedWealth DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        // The constructor's defaults stay in place unless the JSON supplies the matching section.
        ServerSynchronizedWealth ret = new ServerSynchronizedWealth();

        PintHelper.PushMemberName("Resources");
        {
            JsonObject t = source.GetObject("Resources");
            if (t != null)
            {
                // A present Resources object replaces the whole default dictionary, so types
                // missing from it are absent afterwards and Get returns 0 for them rather than the
                // starting amounts.
                ret.Resources = new DictionaryFixed<WealthType, pint>();
                foreach (KeyValuePair<string, JSONValue> p in t)
                {
                    // An empty key becomes RUBIES; a key naming no WealthType is skipped.
                    WealthType k = WealthType.RUBIES;
                    try
                    {
                        var value = Utils.DecodeEncodedNonAsciiCharacters(p.Key);
                        if (value != string.Empty)
                        {
                            k = (WealthType)Enum.Parse(typeof(WealthType), value);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Enum parse error " + e);
                        continue;
                    }
                    PintHelper.PushMemberName(k.ToString());
                    // pint.Parse receives the raw JSON value in the form SerializeJson wrote with
                    // EncryptForSave.
                    pint v = pint.Parse(p.Value);
                    PintHelper.PopMemberName();
                    ret.Resources.Add(k, v);
                }
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchants");
        {
            JsonObject t = source.GetObject("enchants");
            if (t != null)
            {
                ret.enchants = new DictionaryFixed<WealthType, WealthEnchant>();
                foreach (KeyValuePair<string, JSONValue> p in t)
                {
                    // Enchant keys follow the same rules as resource keys: empty means RUBIES, and
                    // an unknown name is logged and skipped.
                    WealthType k = WealthType.RUBIES;
                    try
                    {
                        var value = Utils.DecodeEncodedNonAsciiCharacters(p.Key);
                        if (value != string.Empty)
                        {
                            k = (WealthType)Enum.Parse(typeof(WealthType), value);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Enum parse error " + e);
                        continue;
                    }
                    PintHelper.PushMemberName(k.ToString());
                    WealthEnchant v = WealthEnchant.DeserializeJson(p.Value.Obj);
                    PintHelper.PopMemberName();
                    ret.enchants.Add(k, v);
                }
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("lastHeartIncrease");
        {
            // A missing or empty time keeps the constructor's current UTC time, and a malformed
            // one is logged and also keeps it.
            if (!string.IsNullOrEmpty(source.GetString("lastHeartIncrease")))
            {
                try
                {
                    ret.lastHeartIncrease = DateTime.Parse(source.GetString("lastHeartIncrease"), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    Debug.Log("Wrong date format: " + source.GetString("lastHeartIncrease"));
                }
            }
        }
        PintHelper.PopMemberName();

		// The capitalized key is read after the lowercase one and sets the same field through the
		// LastHeartIncrease property, so when both are present the capitalized one wins.
		PintHelper.PushMemberName("LastHeartIncrease");
		{
			if (!string.IsNullOrEmpty(source.GetString("LastHeartIncrease")))
			{
				try
				{
					ret.LastHeartIncrease = DateTime.Parse(source.GetString("LastHeartIncrease"), CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					Debug.Log("Wrong date format: " + source.GetString("LastHeartIncrease"));
				}
			}
		}
		PintHelper.PopMemberName();
        JSONArray artifacts = source.GetArray("artifacts");
        if (artifacts != null)
        {
            foreach (JSONValue artifact in artifacts)
            {
                ArtifactKind kind;
                // Names that do not parse are dropped without logging; parsed ones are appended to
                // the constructor's empty list.
                if (Enum.TryParse(artifact.Str, out kind)) ret.artifacts.Add(kind);
            }
        }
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
        json.Add("_t", new JSONValue("ServerSynchronizedWealth"));

        PintHelper.PushMemberName("Resources");
        {
            if (Resources != null)
            {
                var jsonObject = new JsonObject();
                foreach (KeyValuePair<WealthType, pint> item in Resources)
                {
                    PintHelper.PushMemberName(item.Key.ToString());
                    // Each value is written as EncryptForSave returns it, the form pint.Parse
                    // reads back.
                    jsonObject.Add(item.Key.ToString(), new JSONValue(item.Value.EncryptForSave()));
                    PintHelper.PopMemberName();
                }
                json.Add("Resources", new JSONValue(jsonObject));
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchants");
        {
            if (enchants != null)
            {
                JsonObject jsonObject = new JsonObject();
                foreach (KeyValuePair<WealthType, WealthEnchant> item in enchants)
                {
                    PintHelper.PushMemberName(item.Key.ToString());
                    // A null enchant is skipped, so its type is absent from the JSON and gone
                    // after a reload.
                    if (item.Value != null)
                    {
                        jsonObject.Add(item.Key.ToString(), item.Value.SerializeJson());
                    }
                    PintHelper.PopMemberName();
                }
                json.Add("enchants", new JSONValue(jsonObject));
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("lastHeartIncrease");
        {
            // A default DateTime is not written, and on load the constructor's current time takes
            // its place.
            if (lastHeartIncrease != default(DateTime))
            {
                // The time is stored and read back in the invariant culture, so a save reads the same
                // under every device culture.
                json.Add("lastHeartIncrease", new JSONValue(lastHeartIncrease.ToString(CultureInfo.InvariantCulture)));
            }
        }
        PintHelper.PopMemberName();

		PintHelper.PushMemberName("LastHeartIncrease");
		{
			// The same field is written again under the capitalized key, so when written, both
			// keys carry the same time.
			if (LastHeartIncrease != default(DateTime))
			{
				json.Add("LastHeartIncrease", new JSONValue(LastHeartIncrease.ToString(CultureInfo.InvariantCulture)));
			}
		}
		PintHelper.PopMemberName();
        JSONArray artifactList = new JSONArray();
        foreach (ArtifactKind artifact in artifacts)
        {
            artifactList.Add(new JSONValue(artifact.ToString()));
        }
        // The artifacts key is always written, as an empty array when none are owned.
        json.Add("artifacts", new JSONValue(artifactList));
        return json;
    }

    /// <summary>
    /// Both Fits and Consume require an existing entry, so a type that was never set returns false
    /// even for a value of 0.
    /// </summary>
    public bool Fits(WealthType resourceType, int value)
    {
        if (!Resources.ContainsKey(resourceType)) {
            return false;
        }

        if (Resources[resourceType] < value)
            return false;

        return true;
    }

    public bool Consume(WealthType resourceType, int value, TransactionType type) {
        if (!Resources.ContainsKey(resourceType)) {
            return false;
        }

        if (Resources[resourceType] < value)
            return false;

        // For example, 10 rubies and a cost of 3 leave 7, while a cost of 11 returns false and
        // changes nothing.
        Resources[resourceType] -= value;
        return true;
    }

    public int Get(WealthType resourceType) {
        pint val;
        // A missing type reads as 0.
        if (Resources.TryGetValue(resourceType, out val))
            return val;
    
        return 0;
    }

    public void Set(WealthType resourceType, int amount)
    {
        // Only lives are capped at MaxLives; other types take any amount, including a negative
        // one.
        if (resourceType == WealthType.LIVES)
        {
            amount = Mathf.Min(The.rubySetup.MaxLives, amount);
        }

        Resources[resourceType] = amount;
    }


    public bool HasEnchant(WealthType itemType)
    {
        if (!enchants.ContainsKey(itemType))
        {
            return false;
        }
        // An enchant with no expiry time never expires, so it counts as held until RemoveEnchant.
        if (enchants[itemType].Expired())
        {
            return false;
        }
        return true;
    }

    public void GiveEnchant(WealthType itemType)
    {
        // This enchant has no expiration time, so HasEnchant keeps reporting it until it is
        // removed.
        enchants.Add(itemType, new WealthEnchant());
    }

    public void GiveEnchant(WealthType itemType, TimeSpan expiresIn)
    {
        // The expiry is counted from local DateTime.Now; for example, a 3-hour span granted at
        // 10:00 expires at 13:00.
        enchants.Add(itemType, new WealthEnchant(expiresIn));
    }

    public void RemoveEnchant(WealthType itemType)
    {
        enchants.Remove(itemType);       
    }

    public bool HasArtifact(ArtifactKind artifact)
    {
        return artifacts.Contains(artifact);
    }

    public void GiveArtifact(ArtifactKind artifact)
    {
        // Duplicates are kept; HasArtifact only checks for presence.
        artifacts.Add(artifact);
    }

    public DateTime LastHeartIncrease
    {
        get { return lastHeartIncrease; }
        set { lastHeartIncrease = value; }
    }

    /// <summary>
    /// A missing type starts at 0 before the amount is added, so adding 5 to an unset type stores
    /// 5. For lives, 4 plus 3 with MaxLives 5 stores 5.
    /// </summary>
    public void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when) {
        if (!Resources.ContainsKey(resourceType)) {
            Resources.Add(resourceType, 0);
        }

        int newValue = Resources[resourceType] + amount;
       
        if (resourceType == WealthType.LIVES)
        {
            newValue = Mathf.Min(The.rubySetup.MaxLives, newValue);
        }

        Resources[resourceType] = newValue;
    }


 }

/// <summary>
/// Expiry marker for one enchant; a null time means it never expires.
/// </summary>
public class WealthEnchant
{
    public DateTime? expirationTime;

    public WealthEnchant(TimeSpan expiresIn)
    {
        // Local time is used both here and in Expired, so both sides of the comparison share the
        // same clock.
        expirationTime = DateTime.Now.Add(expiresIn);
    }

    public WealthEnchant()
    {
    }

	public static WealthEnchant Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

    public static WealthEnchant DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        WealthEnchant ret = new WealthEnchant();

        // A present but empty or malformed time also leaves the expiry null, the same as a missing
        // key; a malformed value is logged.
        if (source.ContainsKey("expirationTime"))
        {
            {
                if (!string.IsNullOrEmpty(source.GetString("expirationTime")))
                {
                    try
                    {
                        // Parsed with the current culture, unlike the heart time above, matching
                        // the culture-dependent ToString in SerializeJson.
                        ret.expirationTime = DateTime.Parse(source.GetString("expirationTime"));
                    }
                    catch (FormatException)
                    {
                        Debug.Log("Wrong date format: " + source.GetString("expirationTime"));
                    }
                }
            }
        }
        else
        {
            ret.expirationTime = null;
        }
        return ret;

    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", new JSONValue("WealthEnchant"));

        // A default DateTime is not written, so it reloads as null and the enchant becomes
        // non-expiring.
        if (expirationTime != null && expirationTime != default(DateTime))
        {
            json.Add("expirationTime", new JSONValue(expirationTime.ToString()));
        }

        return json;
    }

    public bool CanExpire()
    {
        return expirationTime != null;
    }

    public bool Expired()
    {
        // For example, an expiry at 12:00 reads as expired from just after 12:00.
        return CanExpire() && expirationTime < DateTime.Now;
    }

}
