/*
 * Holds one resource as read from JSON. Several members are named unlike their keys: "title" lands
 * in name, "category_guid" in categoryId, "flag" in status, "statement" in failInfo, "online" in
 * onlineCount and "score_number" in scoreCount. Search by key when matching these to server
 * fields.
 */
using System;

namespace ResClassify
{
    public class FrontCategoryResItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string id;
        [Newtonsoft.Json.JsonProperty(PropertyName = "category_guid")]
        public string categoryId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")]
        public string appId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "title")]
        public string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "format_type")]
        public string formatType;
        [Newtonsoft.Json.JsonProperty(PropertyName = "program_type")]
        public string programType;
        [Newtonsoft.Json.JsonProperty(PropertyName = "cover")]
        public string cover;
        [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
        public string description;
        /// <summary>
        /// Both times default to DateTime.MinValue when their keys are missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "update_time")]
        public DateTime updateTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "create_time")]
        public DateTime createTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "author")]
        public string author;
        [Newtonsoft.Json.JsonProperty(PropertyName = "online")]
        public int onlineCount;
        /// <summary>
        /// A double here, while LobbyDetailItem keeps its "score" as a string.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "score")]
        public double score;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score_number")]
        public int scoreCount;
        [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
        public int type;
        [Newtonsoft.Json.JsonProperty(PropertyName = "author_id")]
        public int authorId;
        /// <summary>
        /// LobbyDetailItem reads the same "flag"/"statement" pair into status and failInfo.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "flag")]
        public int status;
        [Newtonsoft.Json.JsonProperty(PropertyName = "statement")]
        public string failInfo;
        [Newtonsoft.Json.JsonProperty(PropertyName = "version")]
        public string version;
        [Newtonsoft.Json.JsonProperty(PropertyName = "need_server")]
        public int needServer;
        [Newtonsoft.Json.JsonProperty(PropertyName = "need_deploy")]
        public int needDeploy;
        [Newtonsoft.Json.JsonProperty(PropertyName = "tags")]
        public LobbyTagDetailItem tagDetailItem;
        /// <summary>
        /// Declared as object, so Newtonsoft fills it with JObject or JArray for JSON objects and
        /// arrays, and with plain values such as string, long or double for primitives. Cast or
        /// convert it before reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "custom_properties")]
        public object custom;
    }
}
