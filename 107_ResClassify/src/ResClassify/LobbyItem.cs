/*
 * Summary of one app read from JSON, with fewer fields than LobbyDetailItem.
 */
using System;

namespace ResClassify
{
    public class LobbyItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")] 
        public string appId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_name")] 
        public string appName;
        [Newtonsoft.Json.JsonProperty(PropertyName = "ownername")] 
        public string author;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score")] 
        public double score;
        [Newtonsoft.Json.JsonProperty(PropertyName = "releasetime")] 
        public DateTime releaseTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "online")] 
        public int onlineCount;
        /// <summary>
        /// Named iconUrl, although LobbyDetailItem and LobbyRecommandItem read the same "icon" key
        /// into iconId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "icon")] 
        public string iconUrl;
        /// <summary>
        /// id comes from "resid", not "app_id"; appId holds the latter.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "resid")]
        public string id;
        [Newtonsoft.Json.JsonProperty(PropertyName = "tags")]
        public LobbyTagDetailItem tagDetailItem;
    }
}
