// Stand-in for the global Hashtable/ArrayList JSON helper: JsonDecode and JsonEncode.
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JSON
{
	// Objects become Hashtable, arrays ArrayList, whole numbers boxed int (long when larger),
	// other numbers double; null when the text is not valid JSON.
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json)) {
			return null;
		}
		try {
			using (var reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				JToken token = JToken.ReadFrom(reader);
				return reader.Read() ? null : Decode(token);
			}
		} catch (JsonException) {
			return null;
		}
	}

	private static object Decode(JToken token)
	{
		switch (token.Type) {
		case JTokenType.Object:
			var table = new Hashtable();
			foreach (var p in (JObject)token) {
				table[p.Key] = Decode(p.Value);
			}
			return table;
		case JTokenType.Array:
			var list = new ArrayList();
			foreach (JToken item in (JArray)token) {
				list.Add(Decode(item));
			}
			return list;
		case JTokenType.Integer:
			object v = ((JValue)token).Value;
			if (!(v is long)) return Convert.ToDouble(v);
			long l = (long)v;
			return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
		case JTokenType.Float: return (double)token;
		case JTokenType.Boolean: return (bool)token;
		case JTokenType.Null: return null;
		default: return (string)token;
		}
	}

	public static string JsonEncode(object value)
	{
		var text = new StringWriter();
		using (var writer = new JsonTextWriter(text)) {
			Encode(writer, value);
		}
		return text.ToString();
	}

	private static void Encode(JsonWriter writer, object value)
	{
		if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry e in (IDictionary)value) {
				writer.WritePropertyName(e.Key.ToString());
				Encode(writer, e.Value);
			}
			writer.WriteEndObject();
		} else if (value is IList) {
			writer.WriteStartArray();
			foreach (object item in (IList)value) {
				Encode(writer, item);
			}
			writer.WriteEndArray();
		} else {
			writer.WriteValue(value);
		}
	}
}
