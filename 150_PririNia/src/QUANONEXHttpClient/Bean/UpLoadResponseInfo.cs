/*
 * File entry returned after an upload: dentry, service, parent and inode ids, the path and names,
 * and the type, scope, hit count and flag. It also holds three timestamps, kept as raw long
 * values.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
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

        /// <summary>
        /// uid and the numeric fields below are value types, so an absent key leaves 0 rather than
        /// null.
        /// </summary>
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
