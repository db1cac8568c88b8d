// Stand-in for the MiniJSON plug-in (MiniJSON.Json): real JSON, handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    /// <summary>
    /// JSON to and from plain values: objects are Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
    /// integers long, other numbers double, then string, bool and null.
    /// </summary>
    public static class Json
    {
        /// <summary>The value of the JSON text, or null when the text is null or not JSON.</summary>
        public static object Deserialize(string json)
        {
            return PlainJson.Deserialize(json);
        }

        /// <summary>JSON text for a dictionary, list or simple value; any other object is written as its ToString().</summary>
        public static string Serialize(object obj)
        {
            return PlainJson.Serialize(obj);
        }
    }

    // The conversion shared by MiniJSON.Json and Facebook.MiniJSON.Json.
    internal static class PlainJson
    {
        internal static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    JToken token = JToken.ReadFrom(reader);
                    return ToPlain(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    if (v is long) return v;
                    if (v is System.Numerics.BigInteger) return (double)(System.Numerics.BigInteger)v;
                    return Convert.ToInt64(v, CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    object raw = ((JValue)token).Value;
                    return raw == null ? null : Convert.ToString(raw, CultureInfo.InvariantCulture);
            }
        }

        internal static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(ToSerializable(obj));
        }

        static object ToSerializable(object value)
        {
            if (value == null || value is string || value is bool || value is char) return value;
            // Enums are written as their numbers here, unlike MiniJSON, which writes the
            // ToString() of any value it does not handle as a number, so an enum there becomes its
            // name.
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value.GetType().IsPrimitive || value is decimal) return value;
            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (DictionaryEntry e in dict) d[e.Key.ToString()] = ToSerializable(e.Value);
                return d;
            }
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                List<object> l = new List<object>();
                foreach (object item in list) l.Add(ToSerializable(item));
                return l;
            }
            return value.ToString();
        }
    }
}
