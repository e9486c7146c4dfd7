/*
 * Stores one level's best score, failure count, keys, status and completion time, converts them to
 * and from JSON, and answers lock and completion queries. Zero counters are omitted on save. Each
 * member is wrapped in a PintHelper push/pop pair, and CampaignProgress nests these calls under
 * the level key.
 */
using Boomlagoon.JSON;
using System;
using UnityEngine;

public class LevelProgress {
	public int MaxScores;
    public int TimesFailed;
	public int Keys;
	public LevelStatus state;
	public long completionTime;
	
	public LevelProgress() {}
	public LevelProgress (int maxScores)
	{
		MaxScores = maxScores;
	}
	
	#region Serialization
	
	public static LevelProgress Deserialize (string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelProgress DeserializeJson (JsonObject source)
	{
		if (source == null) {
			return null;
		}
		var res = new LevelProgress();
		PintHelper.PushMemberName("MaxScores");
		res.MaxScores = (int)source.GetLong("MaxScores");
		PintHelper.PopMemberName();
        PintHelper.PushMemberName("TimesFailed");
        res.TimesFailed = (int)source.GetLong("TimesFailed");
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("Keys");
		res.Keys = (int)source.GetLong("Keys");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("state");
		// State defaults to Unknown. An empty string keeps Unknown, and a name not in LevelStatus
		// is logged and also leaves Unknown rather than failing the whole load.
		res.state = LevelStatus.Unknown;
		try {
			var stateValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("state"));
			if (stateValue != string.Empty) {
				res.state = (LevelStatus)Enum.Parse(typeof(LevelStatus), stateValue);
			}
		} catch (Exception e) {
			Debug.LogError("Enum parse error " + e);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("completionTime");
		res.completionTime = source.GetLong("completionTime");
		PintHelper.PopMemberName();
		return res;
	}
	
	public string Serialize ()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson ()
	{
		var t = new JsonObject();
		t.Add("_t", "LevelProgress");
		PintHelper.PushMemberName("MaxScores");
		if (MaxScores != 0)
		{
			t.Add("MaxScores", (long)MaxScores);
		}
		PintHelper.PopMemberName();
        PintHelper.PushMemberName("TimesFailed");
        if (TimesFailed != 0)
        {
            t.Add("TimesFailed", (long)TimesFailed);
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("Keys");
		if (Keys != 0)
		{
			t.Add("Keys", (long)Keys);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("state");
		t.Add("state", Utils.EncodeNonAsciiCharacters(state.ToString()));
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("completionTime");
		if (completionTime != 0L)
		{
			t.Add("completionTime", completionTime);
		}
		PintHelper.PopMemberName();
		return t;
	}

	#endregion

	/// <summary>
	/// Relies on the enum's declared order: any status whose value is greater than Locked counts as
	/// unlocked.
	/// </summary>
	public bool IsUnlocked() {
		return state > LevelStatus.Locked;
	}

	/// <summary>
	/// Unknown counts as locked here, so a level loaded with no readable state is treated as
	/// locked.
	/// </summary>
	public bool IsLocked() {
		return state == LevelStatus.Locked || state == LevelStatus.Unknown;
	}
	
	public void UnlockLevel() {
		state = LevelStatus.Unlocked;
	}

	/// <summary>
	/// Completion is judged from MaxScores alone; state is not consulted.
	/// </summary>
	public bool IsCompleted() {
		return MaxScores > 0;
	}
}
