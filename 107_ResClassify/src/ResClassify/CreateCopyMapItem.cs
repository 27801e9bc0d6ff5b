/*
 * Holds one item read from JSON. Unlike CopyMapItemInfo, it declares update_time and create_time
 * as strings rather than DateTime, and it adds a "url" key that CopyMapItemInfo lacks.
 */
namespace ResClassify
{
    [System.Serializable]
    public class CreateCopyMapItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string id;
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
        public string description;
        [Newtonsoft.Json.JsonProperty(PropertyName = "cover")]
        public string cover;
        [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
        public string url;
        [Newtonsoft.Json.JsonProperty(PropertyName = "update_time")]
        public string updateTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "create_time")]
        public string createTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "user_id")]
        public string userId;
    }
}
