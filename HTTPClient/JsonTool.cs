// Company library HTTPClient: JsonTool, the JSON of the services' requests and answers (Newtonsoft.Json), written from
// its callers (110 HttpClientAdapt: FromJson and ToJson; 151 ApiService: FromJson).
using Newtonsoft.Json;

namespace HTTPClient
{
    public static class JsonTool
    {
        /// <summary>The object of the JSON text; default(T) for an empty text; JsonException for text that is not JSON of T.</summary>
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
