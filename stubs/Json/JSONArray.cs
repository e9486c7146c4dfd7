// Stand-in for Boomlagoon.JSON's JSONArray: an ordered list of JSON values.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Unlike Boomlagoon's JSONArray, this stub has no indexer or Length, so its values can only be
	/// read by enumerating them.
	/// </summary>
	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> values = new List<JSONValue>();

		// Null when the text is not a JSON array.
		public static JSONArray Parse(string text)
		{
			JSONValue value = JSONValue.Parse(text);
			return value != null && value.Type == JSONValueType.Array ? value.Array : null;
		}

		public void Add(JSONValue value)
		{
			values.Add(value);
		}

		public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString()
		{
			return JSONValue.Write(new JSONValue(this));
		}

		internal void WriteTo(JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (JSONValue value in values) {
				if (value == null) writer.WriteNull(); else value.WriteTo(writer);
			}
			writer.WriteEndArray();
		}
	}
}
