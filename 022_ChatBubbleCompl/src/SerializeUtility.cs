using Newtonsoft.Json;

namespace ChatBubbleCompl
{
    /// <summary>
    /// Reads a bubble's setting JSON into its setting object: the fields the JSON names are set, the others keep their
    /// defaults. Malformed JSON throws (the bubbles report it through their error callback).
    /// </summary>
    public static class SerializeUtility
    {
        public static T SetClassFiledFromJson<T>(string json, T target) where T : class
        {
            if (target == null || string.IsNullOrEmpty(json))
            {
                return target;
            }
            JsonConvert.PopulateObject(json, target);
            return target;
        }
    }
}
