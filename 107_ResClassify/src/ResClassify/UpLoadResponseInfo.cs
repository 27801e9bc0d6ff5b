/*
 * Holds file entry info read from JSON: ids, path and names, plus numeric fields.
 */
namespace ResClassify
{
    [System.Serializable]
    public class UpLoadResponseInfo
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "dentry_id")]
        public string dentryId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "service_id")]
        public string serviceId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "parent_id")]
        public string parentId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "path")]
        public string path;
        [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
        public int type;
        [Newtonsoft.Json.JsonProperty(PropertyName = "inode_id")]
        public string inodeId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "other_name")]
        public string otherName;
        [Newtonsoft.Json.JsonProperty(PropertyName = "scope")]
        public int scope;
        /// <summary>
        /// uid is a long, so values past 2,147,483,647, which would overflow an int, still fit.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "uid")]
        public long uid;
        [Newtonsoft.Json.JsonProperty(PropertyName = "hits")]
        public int hits;
        /// <summary>
        /// These three are longs rather than DateTime, so Newtonsoft keeps them as raw numbers with
        /// no unit conversion, and a missing key leaves 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "create_at")]
        public long createAt;
        [Newtonsoft.Json.JsonProperty(PropertyName = "update_at")]
        public long updateAt;
        [Newtonsoft.Json.JsonProperty(PropertyName = "expire_at")]
        public long expireAt;
        /// <summary>
        /// Read as a plain int under the member name flag, whereas the item classes map their
        /// "flag" key onto status.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "flag")]
        public int flag;
    }
}
