using Newtonsoft.Json;

namespace Common
{
    /// <summary>JSON text of an object (Newtonsoft's rules: public fields and properties, dictionaries as objects).</summary>
    public static class JsonHelper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
