/*
 * Maps one category item from JSON, with Newtonsoft.Json filling each field from the snake_case
 * key named in its attribute.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    public class FrontCategoryResItem
    {
        /// <summary>
        /// Only id is set here; other fields keep their defaults until deserialization or the
        /// caller assigns them.
        /// </summary>
        public FrontCategoryResItem(string id)
        {
            this.id = id;
        }

        [JsonProperty("id")]
        public string id;
        /// <summary>
        /// The JSON key "title" fills name.
        /// </summary>
        [JsonProperty("title")]
        public string name;
        [JsonProperty("format_type")]
        public string formatType;
        [JsonProperty("program_type")]
        public string programType;
        [JsonProperty("cover")]
        public string cover;
        [JsonProperty("description")]
        public string description;
        /// <summary>
        /// If the key is absent, this stays DateTime.MinValue.
        /// </summary>
        [JsonProperty("update_time")]
        public DateTime updateTime;
        [JsonProperty("create_time")]
        public DateTime createTime;
        [JsonProperty("author")]
        public string author;
    }

}
