// Stand-in for the JSONObject class shipped with Socket.IO for Unity: a JSON tree that is built with
// AddField/Add, read with GetField, list/keys and the typed values, parsed from text
// (through Newtonsoft.Json) and printed back as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public bool b;
	public bool useInt;
	public long i;
	/// <summary>
	/// The value is kept in this double, and n is a read-only property over it. In the library, n
	/// is a public float field that callers can also assign.
	/// </summary>
	double number;

	// The number as the callers read it; `i` holds it exactly when it was written as an integer.
	public float n { get { return (float)number; } }

	public JSONObject() { }
	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
		if (t == Type.OBJECT) keys = new List<string>();
	}
	public JSONObject(bool b) { type = Type.BOOL; this.b = b; }
	public JSONObject(float f) { SetNumber(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }
	public JSONObject(int i) { SetInt(i); }
	public JSONObject(long i) { SetInt(i); }

	// Parses JSON text; text that is not JSON gives a NULL object.
	public JSONObject(string json)
	{
		if (json == null) return;
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json))
			{
				DateParseHandling = DateParseHandling.None,
				FloatParseHandling = FloatParseHandling.Double,
			};
			JToken token = JToken.ReadFrom(reader);
			CopyFrom(FromToken(token));
		}
		catch (JsonException)
		{
			type = Type.NULL;
		}
	}

	public static JSONObject StringObject(string val) { JSONObject o = new JSONObject(); o.type = Type.STRING; o.str = val; return o; }

	// ---- arrays ----

	public void Add(JSONObject obj)
	{
		if (obj == null) obj = new JSONObject();
		if (type != Type.ARRAY)
		{
			type = Type.ARRAY;
			if (list == null) list = new List<JSONObject>();
			keys = null;
		}
		list.Add(obj);
	}

	// ---- objects ----

	public void AddField(string name, JSONObject obj)
	{
		if (obj == null) obj = new JSONObject();
		if (type != Type.OBJECT)
		{
			List<JSONObject> old = type == Type.ARRAY ? list : null;
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
			if (old != null)
				for (int k = 0; k < old.Count; k++) { keys.Add(k.ToString(CultureInfo.InvariantCulture)); list.Add(old[k]); }
		}
		keys.Add(name);
		list.Add(obj);
	}
	public void AddField(string name, string val) { AddField(name, StringObject(val)); }
	public void AddField(string name, float val) { AddField(name, new JSONObject(val)); }
	public void AddField(string name, int val) { AddField(name, new JSONObject(val)); }

	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT || keys == null) return null;
		int index = keys.IndexOf(name);
		return index >= 0 ? list[index] : null;
	}

	// ---- text ----

	public override string ToString() { return Print(); }

	public string Print(bool pretty = false)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, pretty, 0);
		return sb.ToString();
	}

	void Write(StringBuilder sb, bool pretty, int depth)
	{
		switch (type)
		{
			case Type.STRING:
				sb.Append(JsonConvert.ToString(str ?? ""));
				break;
			case Type.NUMBER:
				if (useInt) sb.Append(i.ToString(CultureInfo.InvariantCulture));
				else if (double.IsNaN(number) || double.IsInfinity(number)) sb.Append("null");
				else sb.Append(number.ToString("R", CultureInfo.InvariantCulture));
				break;
			case Type.BOOL:
				sb.Append(b ? "true" : "false");
				break;
			case Type.OBJECT:
				sb.Append('{');
				for (int k = 0; k < list.Count; k++)
				{
					if (k > 0) sb.Append(',');
					NewLine(sb, pretty, depth + 1);
					sb.Append(JsonConvert.ToString(keys[k])).Append(pretty ? ": " : ":");
					list[k].Write(sb, pretty, depth + 1);
				}
				if (list.Count > 0) NewLine(sb, pretty, depth);
				sb.Append('}');
				break;
			case Type.ARRAY:
				sb.Append('[');
				for (int k = 0; k < list.Count; k++)
				{
					if (k > 0) sb.Append(',');
					NewLine(sb, pretty, depth + 1);
					list[k].Write(sb, pretty, depth + 1);
				}
				if (list.Count > 0) NewLine(sb, pretty, depth);
				sb.Append(']');
				break;
			default:
				sb.Append("null");
				break;
		}
	}

	static void NewLine(StringBuilder sb, bool pretty, int depth)
	{
		if (!pretty) return;
		sb.Append('\n');
		sb.Append('\t', depth);
	}

	static JSONObject Number(double d) { JSONObject o = new JSONObject(); o.SetNumber(d); return o; }
	void SetNumber(double d) { type = Type.NUMBER; number = d; i = (long)d; useInt = false; }
	void SetInt(long v) { type = Type.NUMBER; number = v; i = v; useInt = true; }

	void CopyFrom(JSONObject o)
	{
		type = o.type; list = o.list; keys = o.keys; str = o.str; b = o.b; useInt = o.useInt; i = o.i; number = o.number;
	}

	static JSONObject FromToken(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				JSONObject obj = new JSONObject(Type.OBJECT);
				foreach (JProperty p in ((JObject)token).Properties()) obj.AddField(p.Name, FromToken(p.Value));
				return obj;
			case JTokenType.Array:
				JSONObject arr = new JSONObject(Type.ARRAY);
				foreach (JToken t in (JArray)token) arr.Add(FromToken(t));
				return arr;
			case JTokenType.Integer:
				object v = ((JValue)token).Value;
				if (v is System.Numerics.BigInteger) return Number((double)(System.Numerics.BigInteger)v);
				return new JSONObject(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			case JTokenType.Float:
				return Number(Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture));
			case JTokenType.String:
				return StringObject((string)token);
			case JTokenType.Boolean:
				return new JSONObject((bool)token);
			default:
				return new JSONObject();
		}
	}
}
