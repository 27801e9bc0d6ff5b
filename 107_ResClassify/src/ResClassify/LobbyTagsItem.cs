/*
 * Holds the tag strings read from a JSON "tags" array.
 */
namespace ResClassify
{
    [System.Serializable]
    public class LobbyTagsItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "tags")]
        public string[] tags;
    }
}
