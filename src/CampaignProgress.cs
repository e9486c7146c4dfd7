/*
 * Holds per-level progress in a dictionary keyed by level index, plus a pint-typed
 * maxUnlockedLevelIndex, and converts both to and from JSON. AddKeys and UnlockLevel create a
 * LevelProgress entry on demand, while GetKeys and IsLevelUnlocked only read and report defaults
 * for missing levels. Serialization hands each entry to LevelProgress. Every member is bracketed
 * by a PintHelper push/pop pair, and the calls stay balanced, including the per-key pair nested
 * inside "levelProgress".
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class CampaignProgress {
	public DictionaryFixed<int, LevelProgress> levelProgress = new DictionaryFixed<int, LevelProgress>();
	public pint maxUnlockedLevelIndex = (pint)0;
	
	public CampaignProgress() {}
	
	#region Serialization
	
	public static CampaignProgress Deserialize (string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static CampaignProgress DeserializeJson (JsonObject source)
	{
		if (source == null) {
			return null;
		}
		var res = new CampaignProgress();
		PintHelper.PushMemberName("levelProgress");
		var levelProgress = source.GetObject("levelProgress");
		// If "levelProgress" is missing, the empty dictionary from the field initializer is kept,
		// so the field is not null after loading.
		if (levelProgress != null) {
			res.levelProgress = new DictionaryFixed<int, LevelProgress>();
			foreach (var entry in levelProgress) {
				int key_value = 0;
				// JSON object keys are strings, so a leading '+' is trimmed and the rest is
				// parsed. Both "+5" and "5" give 5, while a non-numeric key such as "x" fails
				// TryParse and becomes 0.
				int.TryParse(entry.Key.TrimStart('+'), out key_value);
				PintHelper.PushMemberName(key_value.ToString());
				var item_value = LevelProgress.DeserializeJson(entry.Value.Obj);
				PintHelper.PopMemberName();
				res.levelProgress.Add(key_value, item_value);
			}
		}
		PintHelper.PopMemberName();
		
		PintHelper.PushMemberName("maxUnlockedLevelIndex");
		res.maxUnlockedLevelIndex = pint.Parse(source.GetValue("maxUnlockedLevelIndex"));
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
		t.Add("_t", "CampaignProgress");
		PintHelper.PushMemberName("levelProgress");
		if (levelProgress != null) {
			var levelProgressJson = new JsonObject();
			foreach (var entry in levelProgress) {
				PintHelper.PushMemberName(entry.Key.ToString());
				// Null entries are skipped, so after a round trip that level is absent: GetKeys
				// reports 0 and IsLevelUnlocked reports false.
				if (entry.Value != null) {
					levelProgressJson.Add(entry.Key.ToString(), entry.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			t.Add("levelProgress", levelProgressJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("maxUnlockedLevelIndex");
		t.Add("maxUnlockedLevelIndex", maxUnlockedLevelIndex.EncryptForSave());
		PintHelper.PopMemberName();
		return t;
	}

	#endregion
	
	public void AddKey(int level) {
		AddKeys(level, 1);
	}
	
	/// <summary>
	/// A missing level gets a fresh LevelProgress first, and amount is then added with no clamp.
	/// Example: with no entry for level 3, AddKeys(3, 2) creates one, and GetKeys(3) then returns
	/// 2.
	/// </summary>
	public void AddKeys(int level, int amount) {			
		LevelProgress levelProgress = null;
		if (!this.levelProgress.ContainsKey(level))
		{
			levelProgress = new LevelProgress();
			this.levelProgress.Add(level, levelProgress);
		} else
		{
			levelProgress = this.levelProgress[level];
		}
		levelProgress.Keys += amount;
	}


	/// <summary>
	/// Only reads; unlike AddKeys, it never creates an entry for a missing level.
	/// </summary>
	public int GetKeys(int level) {
		if (!levelProgress.ContainsKey(level))
		{
			return 0;
		}
		return levelProgress[level].Keys;
	}

	public bool IsLevelUnlocked(int level) {
		LevelProgress levelProgress = null;
		if (!this.levelProgress.TryGetValue(level, out levelProgress))
		{
			return false;
		}
		return levelProgress.IsUnlocked();
	}
	
	/// <summary>
	/// Creates the entry if needed, then sets its state to Unlocked whatever that state was before.
	/// </summary>
	public void UnlockLevel(int level) {
		Debug.Log("Level unlocked:"+level);
		
		LevelProgress levelProgress = null;
		if (!this.levelProgress.TryGetValue(level, out levelProgress))
		{
			levelProgress = new LevelProgress();
			this.levelProgress.Add(level, levelProgress);
		}
		levelProgress.UnlockLevel();
	}
}
