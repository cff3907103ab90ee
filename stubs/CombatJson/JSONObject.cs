// Stand-in for the CombatJson copy of the JSONObject plug-in: a JSON tree (s / n / b / list, fields by name) that
// reads and prints JSON as the game uses it; System.Text.Json does the parsing and the string escaping.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CombatJson
{
	public class JSONObject
	{
		enum Kind { Null, String, Number, Bool, Object, Array }
		static readonly JsonSerializerOptions sPrintOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		Kind mKind;
		readonly List<string> mKeys = new List<string>();
		public string s;
		public double n;
		public bool b;
		public List<JSONObject> list = new List<JSONObject>();

		public JSONObject() { mKind = Kind.Object; }
		// Bad text gives a null object, as the plug-in does.
		public JSONObject(string str)
		{
			try { using (JsonDocument lDocument = JsonDocument.Parse(str)) _Read(lDocument.RootElement); }
			catch (JsonException) { mKind = Kind.Null; }
		}
		JSONObject(JsonElement pElement) { _Read(pElement); }

		void _Read(JsonElement pElement)
		{
			switch (pElement.ValueKind)
			{
				case JsonValueKind.Object:
					mKind = Kind.Object;
					foreach (JsonProperty lProperty in pElement.EnumerateObject()) { mKeys.Add(lProperty.Name); list.Add(new JSONObject(lProperty.Value)); }
					break;
				case JsonValueKind.Array:
					mKind = Kind.Array;
					foreach (JsonElement lItem in pElement.EnumerateArray()) list.Add(new JSONObject(lItem));
					break;
				case JsonValueKind.String: mKind = Kind.String; s = pElement.GetString(); break;
				case JsonValueKind.Number: mKind = Kind.Number; n = pElement.GetDouble(); break;
				case JsonValueKind.True: case JsonValueKind.False: mKind = Kind.Bool; b = pElement.GetBoolean(); break;
				default: mKind = Kind.Null; break;
			}
		}

		public int Count { get { return list.Count; } }
		public JSONObject this[string name] { get { return GetField(name); } }
		public bool HasField(string name) { return mKeys.Contains(name); }
		public JSONObject GetField(string name)
		{
			int lIndex = mKeys.IndexOf(name);
			return lIndex >= 0 ? list[lIndex] : null;
		}
		public void AddField(string name, string val)
		{
			mKind = Kind.Object;
			mKeys.Add(name);
			list.Add(val == null ? new JSONObject { mKind = Kind.Null } : new JSONObject { mKind = Kind.String, s = val });
		}

		public override string ToString()
		{
			StringBuilder lText = new StringBuilder();
			_Print(lText);
			return lText.ToString();
		}
		void _Print(StringBuilder pText)
		{
			switch (mKind)
			{
				case Kind.String: pText.Append(JsonSerializer.Serialize(s, sPrintOptions)); break;
				case Kind.Number: pText.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
				case Kind.Bool: pText.Append(b ? "true" : "false"); break;
				case Kind.Object:
				case Kind.Array:
					pText.Append(mKind == Kind.Object ? '{' : '[');
					for (int i = 0; i < list.Count; i++)
					{
						if (i > 0) pText.Append(',');
						if (mKind == Kind.Object) pText.Append(JsonSerializer.Serialize(mKeys[i], sPrintOptions)).Append(':');
						list[i]._Print(pText);
					}
					pText.Append(mKind == Kind.Object ? '}' : ']');
					break;
				default: pText.Append("null"); break;
			}
		}
	}
}
