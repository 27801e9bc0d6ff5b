/*
 * Holds one item read from JSON, mapping snake_case keys onto fields.
 */
using System;

namespace ResClassify
{
    [System.Serializable]
    public class CopyMapItemInfo
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string id;
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
        public string description;
        [Newtonsoft.Json.JsonProperty(PropertyName = "cover")]
        public string cover;
        /// <summary>
        /// Shares the "cover_type" key with CopyMapCoverBody, whose two constants are the values
        /// the code defines for it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "cover_type")] 
        public string coverType;
        /// <summary>
        /// If the key is missing, the field stays DateTime.MinValue. A JSON null here makes
        /// Newtonsoft throw, because DateTime is not nullable.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "update_time")]
        public DateTime updateTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "create_time")]
        public DateTime createTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "user_id")]
        public string userId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "version")]
        public string version;
        [Newtonsoft.Json.JsonProperty(PropertyName = "file_name")]
        public string fileName;
        /// <summary>
        /// This is the same "catalog_id" key that CopyMapCategoryItem reads into categoryId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "catalog_id")]
        public string catalogId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "author")]
        public string author;
    }
}
