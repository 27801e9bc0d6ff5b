/*
 * Server reply after a copy map is created: id, name, description, cover, url and owner, with the
 * update and create times kept as raw strings rather than parsed dates.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CreateCopyMapResponse
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("description")]
        public string description;

        [JsonProperty("cover")]
        public string cover;

        [JsonProperty("url")]
        public string url;

        [JsonProperty("update_time")]
        public string updateTime;

        [JsonProperty("create_time")]
        public string createTime;

        [JsonProperty("user_id")]
        public string userId;
    }
}
