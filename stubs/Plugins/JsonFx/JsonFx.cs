// Stand-in for the JsonFx JSON plug-in (JsonFx.Json.JsonReader/JsonWriter): real JSON, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    /// <summary>Reads JSON text into an object of the given type (public fields and settable properties).</summary>
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value)) return default(T);
            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }
    }

    /// <summary>Writes an object's public fields and public read/write properties as JSON; enums by name.</summary>
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
        }
    }

    // What JsonFx reads and writes: public instance fields and public properties that can be both read
    // and written (so a computed property such as Vector3.normalized is left out), enums by name.
    internal static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new PublicMembersResolver(),
            Converters = new List<JsonConverter> { new StringEnumConverter() },
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
        };

        sealed class PublicMembersResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (MemberInfo m in base.GetSerializableMembers(objectType))
                {
                    FieldInfo f = m as FieldInfo;
                    if (f != null && f.IsPublic && !f.IsStatic) { members.Add(m); continue; }
                    PropertyInfo p = m as PropertyInfo;
                    if (p != null && p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null)
                        members.Add(m);
                }
                return members;
            }
        }
    }
}
