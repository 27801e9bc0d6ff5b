/*
 * Recommended app entry read from JSON. Most string fields and the tag object start non-null, so a
 * response missing those keys still leaves them usable without null checks.
 */
using System;

namespace ResClassify
{
    [System.Serializable]
    public class LobbyRecommandItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")] 
        public string appId = string.Empty;
        /// <summary>
        /// name is the one string with no default, so it stays null when "app_name" is missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_name")] 
        public string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "ownername")] 
        public string author = string.Empty;
        [Newtonsoft.Json.JsonProperty(PropertyName = "scorenumber")] 
        public int scoreCount;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score")] 
        public double score;
        [Newtonsoft.Json.JsonProperty(PropertyName = "icon")] 
        public string iconId = string.Empty;
        [Newtonsoft.Json.JsonProperty(PropertyName = "releasetime")] 
        public DateTime releaseTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "updatetime")] 
        public DateTime updateTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "online")]
        public int onlineCount;
        [Newtonsoft.Json.JsonProperty(PropertyName = "version")]
        public string version = string.Empty;
        /// <summary>
        /// Under Newtonsoft's default null handling, a key that is present with a JSON null still
        /// overwrites these defaults.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "tags")]
        public LobbyTagDetailItem lobbyTagDetailItem = new LobbyTagDetailItem();
    }
}
