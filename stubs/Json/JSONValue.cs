// Stand-in for Boomlagoon.JSON's JSONValue: one JSON value (string, number, object, array, boolean or null).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
	public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; set; }
		public JsonObject Obj { get; set; }
		public JSONArray Array { get; set; }
		public bool Boolean { get; set; }

		// Whole numbers are kept as long so they read back exactly; others as double.
		private long whole;
		private double number;
		private bool isWhole;

		/// <summary>
		/// Boomlagoon's JSONValue keeps every number in a double Number property. This stub has no
		/// Number, and numbers are read through Long instead. For a value that is not whole, Long
		/// casts the double to long, which cuts toward zero, so 2.7 reads as 2 and -2.7 as -2.
		/// </summary>
		public long Long { get { return isWhole ? whole : (long)number; } }

		public JSONValue(JSONValueType type) { Type = type; }

		public JSONValue(string str)
		{
			Type = str == null ? JSONValueType.Null : JSONValueType.String;
			Str = str;
		}

		public JSONValue(long number)
		{
			Type = JSONValueType.Number;
			whole = number;
			isWhole = true;
		}

		public JSONValue(int number) : this((long)number) { }

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			if (number == Math.Floor(number) && Math.Abs(number) < 9e18) {
				whole = (long)number;
				isWhole = true;
			} else {
				this.number = number;
			}
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = boolean;
		}

		public JSONValue(JsonObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			Array = array;
		}

		/// <summary>
		/// Boomlagoon also converts double, bool and JSONArray to JSONValue implicitly. Here only
		/// string, long and JsonObject convert, so those other values need an explicit constructor.
		/// </summary>
		public static implicit operator JSONValue(string str) { return new JSONValue(str); }
		public static implicit operator JSONValue(long number) { return new JSONValue(number); }
		public static implicit operator JSONValue(JsonObject obj) { return new JSONValue(obj); }

		public override string ToString()
		{
			return Write(this);
		}

		internal void WriteTo(JsonWriter writer)
		{
			switch (Type) {
			case JSONValueType.String: writer.WriteValue(Str); break;
			case JSONValueType.Number:
				if (isWhole) writer.WriteValue(whole); else writer.WriteValue(number);
				break;
			case JSONValueType.Object: Obj.WriteTo(writer); break;
			case JSONValueType.Array: Array.WriteTo(writer); break;
			case JSONValueType.Boolean: writer.WriteValue(Boolean); break;
			default: writer.WriteNull(); break;
			}
		}

		internal static string Write(JSONValue value)
		{
			var text = new StringWriter();
			using (var writer = new JsonTextWriter(text)) {
				value.WriteTo(writer);
			}
			return text.ToString();
		}

		// Reads JSON text; null when the text is not valid JSON.
		internal static JSONValue Parse(string text)
		{
			if (string.IsNullOrEmpty(text)) {
				return null;
			}
			try {
				using (var reader = new JsonTextReader(new StringReader(text))) {
					reader.DateParseHandling = DateParseHandling.None;
					JToken token = JToken.ReadFrom(reader);
					if (reader.Read()) {
						return null;
					}
					return FromToken(token);
				}
			} catch (JsonException) {
				return null;
			}
		}

		internal static JSONValue FromToken(JToken token)
		{
			switch (token.Type) {
			case JTokenType.Object:
				var obj = new JsonObject();
				foreach (var p in (JObject)token) {
					obj.Add(p.Key, FromToken(p.Value));
				}
				return new JSONValue(obj);
			case JTokenType.Array:
				var array = new JSONArray();
				foreach (JToken item in (JArray)token) {
					array.Add(FromToken(item));
				}
				return new JSONValue(array);
			case JTokenType.Integer:
				object v = ((JValue)token).Value;
				return v is long ? new JSONValue((long)v) : new JSONValue(Convert.ToDouble(v));
			case JTokenType.Float: return new JSONValue((double)token);
			case JTokenType.Boolean: return new JSONValue((bool)token);
			case JTokenType.Null: return new JSONValue(JSONValueType.Null);
			default: return new JSONValue((string)token);
			}
		}
	}
}
