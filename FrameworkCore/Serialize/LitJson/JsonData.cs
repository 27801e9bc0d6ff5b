// Company library FrameworkCore: the framework's own copy of LitJson (namespace FrameworkCore.Serialize.LitJson),
// written from its callers in 100 and 104, which parse a config text and write it back as JSON; over Json.NET.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FrameworkCore.Serialize.LitJson
{
    /// <summary>A parsed JSON value (object, array, string, number, boolean or null).</summary>
    public class JsonData
    {
        private readonly JToken _token;

        internal JsonData(JToken token)
        {
            _token = token ?? JValue.CreateNull();
        }

        /// <summary>The value as compact JSON text.</summary>
        public string ToJson()
        {
            return _token.ToString(Formatting.None);
        }

        public override string ToString()
        {
            return ToJson();
        }
    }
}
