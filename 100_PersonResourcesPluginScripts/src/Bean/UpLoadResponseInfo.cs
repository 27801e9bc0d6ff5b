/*
 * Mirrors the JSON object returned after an upload, with snake_case keys such as dentry_id mapped
 * to camelCase fields by Newtonsoft.Json attributes. Id-like values are strings, while uid and the
 * create, update and expire values are longs. The type, scope, hits and flag values are ints. The
 * class is also marked Serializable.
 */
using Newtonsoft.Json;

namespace PersonResourcesPlugin.Scripts.Bean
{
    [System.Serializable]
    public class UpLoadResponseInfo
    {
        [JsonProperty("dentry_id")]
        public string dentryId;

        [JsonProperty("service_id")]
        public string serviceId;

        [JsonProperty("parent_id")]
        public string parentId;

        [JsonProperty("path")]
        public string path;

        [JsonProperty("type")]
        public int type;

        [JsonProperty("inode_id")]
        public string inodeId;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("other_name")]
        public string otherName;

        [JsonProperty("scope")]
        public int scope;

        [JsonProperty("uid")]
        public long uid;

        [JsonProperty("hits")]
        public int hits;

        [JsonProperty("create_at")]
        public long createAt;

        [JsonProperty("update_at")]
        public long updateAt;

        [JsonProperty("expire_at")]
        public long expireAt;

        [JsonProperty("flag")]
        public int flag;
    }
}
