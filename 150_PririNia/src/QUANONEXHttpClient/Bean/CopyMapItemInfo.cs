/*
 * One copy map entry as listed by the server. It holds the resource id, name, description, cover
 * and cover type, owner and author, version, file name and the catalog it sits in.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapItemInfo
    {
        //资源id
        [JsonProperty("id")]
        public string id;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("description")]
        public string description;

        [JsonProperty("cover")]
        public string cover;

        [JsonProperty("cover_type")]
        public string coverType;

        /// <summary>
        /// The times are typed as DateTime, unlike the string times in CreateCopyMapResponse; a
        /// missing key leaves DateTime's default value.
        /// </summary>
        [JsonProperty("update_time")]
        public DateTime updateTime;

        [JsonProperty("create_time")]
        public DateTime createTime;

        [JsonProperty("user_id")]
        public string userId;

        [JsonProperty("version")]
        public string version;

        [JsonProperty("file_name")]
        public string fileName;

        [JsonProperty("catalog_id")]
        public string catalogId;

        [JsonProperty("author")]
        public string author;
    }
}
