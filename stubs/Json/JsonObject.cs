// Stand-in for Boomlagoon.JSON's JsonObject: a JSON object whose missing keys read as null, 0 or false.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Boomlagoon.JSON
{
	public class JsonObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		// Null when the text is not a JSON object.
		public static JsonObject Parse(string text)
		{
			JSONValue value = JSONValue.Parse(text);
			return value != null && value.Type == JSONValueType.Object ? value.Obj : null;
		}

		public void Add(string key, JSONValue value)
		{
			values[key] = value;
		}

		public bool ContainsKey(string key) { return values.ContainsKey(key); }

		public JSONValue GetValue(string key)
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public string GetString(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? null : value.Str;
		}

		public long GetLong(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? 0 : value.Long;
		}

		public bool GetBoolean(string key)
		{
			JSONValue value = GetValue(key);
			return value != null && value.Boolean;
		}

		public JsonObject GetObject(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? null : value.Obj;
		}

		public JSONArray GetArray(string key)
		{
			JSONValue value = GetValue(key);
			return value == null ? null : value.Array;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString()
		{
			return JSONValue.Write(new JSONValue(this));
		}

		internal void WriteTo(JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (var p in values) {
				writer.WritePropertyName(p.Key);
				if (p.Value == null) writer.WriteNull(); else p.Value.WriteTo(writer);
			}
			writer.WriteEndObject();
		}
	}
}
