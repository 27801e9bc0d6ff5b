// Company library FrameworkCore: LitJson's JsonMapper in the framework's copy (FrameworkCore.Serialize.LitJson).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FrameworkCore.Serialize.LitJson
{
    public class JsonMapper
    {
        /// <summary>Parses JSON text into a JsonData tree; text that is not JSON throws.</summary>
        public static JsonData ToObject(string json)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return new JsonData(JToken.ReadFrom(reader));
            }
        }
    }
}
