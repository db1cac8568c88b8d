// Stand-in for the Facebook SDK's copy of MiniJSON (Facebook.MiniJSON.Json): real JSON, handed on to Newtonsoft.Json.
namespace Facebook.MiniJSON
{
    /// <summary>The same conversion as MiniJSON.Json: dictionaries, lists, long, double, string, bool, null.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.PlainJson.Deserialize(json);
        }
    }
}
