using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Reads and writes the lists held by records: a missing key reads as null, a null list is left
/// out, and null entries are written as JSON nulls so the list keeps its length.
/// </summary>
public static class RecordJson {
	public static List<T> ReadList<T>(JsonObject source, string key, Func<JsonObject, T> read) {
		JSONArray array = source.GetArray(key);
		if (array == null) {
			return null;
		}
		var ret = new List<T>();
		foreach (JSONValue v in array) {
			ret.Add(read(v.Obj));
		}
		return ret;
	}

	public static List<string> ReadStrings(JsonObject source, string key) {
		JSONArray array = source.GetArray(key);
		if (array == null) {
			return null;
		}
		var ret = new List<string>();
		foreach (JSONValue v in array) {
			ret.Add(v.Str);
		}
		return ret;
	}

	public static void WriteStrings(JsonObject t, string key, List<string> list) {
		if (list == null) {
			return;
		}
		var array = new JSONArray();
		foreach (string s in list) {
			array.Add(new JSONValue(s));
		}
		t.Add(key, new JSONValue(array));
	}
}
