using Newtonsoft.Json;

namespace PriviZo.Network.Json
{
    /// <summary>The layer's JSON: objects' public fields and properties to and from text (over Json.NET).</summary>
    public static class JsonConvert
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, s_Settings);
        }

        public static T ToObject<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, s_Settings);
        }
    }
}
