using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Common
{
    /// <summary>Reading the JSON messages of the speech helper: parse an object, take a member as text or as an object.</summary>
    public static class JsonHelperUtility
    {
        /// <summary>Parses text into obj; false (obj unchanged) when it is no JSON object.</summary>
        public static bool LoadJsonFromString(string text, ref JObject obj)
        {
            if (string.IsNullOrEmpty(text)) return false;
            try
            {
                obj = JObject.Parse(text);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>The member key as text (an object or array as its JSON); null when it is not there.</summary>
        public static string GetJObjStrValByKey(JObject obj, string key)
        {
            JToken token = obj != null ? obj[key] : null;
            if (token == null) return null;
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }

        /// <summary>The member key when it is an object; null otherwise.</summary>
        public static JObject GetJObjByKey(JObject obj, string key)
        {
            return obj != null ? obj[key] as JObject : null;
        }
    }
}
