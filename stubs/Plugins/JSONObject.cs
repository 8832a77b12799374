// Stand-in for the JSONObject library: a JSON tree read with System.Text.Json, built field by field, and written back compactly.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

/// <summary>
/// Parsing walks a System.Text.Json tree into nested nodes, keeping each number's and string's
/// source text in raw so ToString writes it back unchanged, while AddField and Add grow a node in
/// place, turning a NULL node into an OBJECT or ARRAY. Numbers added by value keep their
/// invariant-culture text, so an int like 250 is written as 250. Text that fails to parse leaves an
/// empty NULL node, which writes as null.
/// </summary>
public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	/// <summary>An object's values (in the order of keys) or an array's items.</summary>
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	/// <summary>A string's value, unescaped.</summary>
	public string str;
	public float n;
	public bool b;
	/// <summary>A number's or string's text as it was read, so that ToString gives back the same text.</summary>
	string raw;

	public JSONObject() { }

	public JSONObject(Type t) { type = t; }

	/// <summary>Parses the text; text that is not JSON gives a NULL object.</summary>
	public JSONObject(string text)
	{
		try {
			using (JsonDocument doc = JsonDocument.Parse(text ?? "")) Read(doc.RootElement);
		} catch (JsonException) {
			type = Type.NULL;
			list.Clear();
			keys.Clear();
		}
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject()) {
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(new JSONObject(item));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			raw = e.GetRawText();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			raw = e.GetRawText();
			n = float.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.ValueKind == JsonValueKind.True;
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	public int Count { get { return list.Count; } }

	public JSONObject this[int index] { get { return index >= 0 && index < list.Count ? list[index] : null; } }

	public JSONObject this[string key] { get { return GetField(key); } }

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : null;
	}

	/// <summary>Adds a field, turning a NULL object into an OBJECT.</summary>
	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	public void AddField(string name, string val)
	{
		JSONObject o = new JSONObject(Type.STRING);
		o.str = val;
		AddField(name, val == null ? new JSONObject() : o);
	}

	public void AddField(string name, int val) { AddField(name, Number(val, val.ToString(CultureInfo.InvariantCulture))); }

	public void AddField(string name, long val) { AddField(name, Number(val, val.ToString(CultureInfo.InvariantCulture))); }

	public void AddField(string name, float val) { AddField(name, Number(val, val.ToString("R", CultureInfo.InvariantCulture))); }

	public void AddField(string name, bool val)
	{
		JSONObject o = new JSONObject(Type.BOOL);
		o.b = val;
		AddField(name, o);
	}

	/// <summary>Adds an item, turning a NULL object into an ARRAY.</summary>
	public void Add(JSONObject obj)
	{
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(obj ?? new JSONObject());
	}

	static JSONObject Number(float val, string text)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.n = val;
		o.raw = text;
		return o;
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	void Write(StringBuilder sb)
	{
		switch (type) {
		case Type.STRING:
			if (raw != null) sb.Append(raw); else Quote(str, sb);
			break;
		case Type.NUMBER:
			sb.Append(raw ?? n.ToString("R", CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.OBJECT:
			sb.Append('{');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				Quote(keys[i], sb);
				sb.Append(':');
				list[i].Write(sb);
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				list[i].Write(sb);
			}
			sb.Append(']');
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	static void Quote(string s, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
