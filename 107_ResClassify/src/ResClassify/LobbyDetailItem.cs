/*
 * Full detail of one app read from JSON, including the nested score and platform objects. Several
 * members take names unlike their keys.
 */
using System;
namespace ResClassify
{
    [System.Serializable]
    public class LobbyDetailItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")] 
        public string appId;
        /// <summary>
        /// LobbyItem reads this same "resid" key into its id field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "resid")] 
        public string resDownloadId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_name")] 
        public string appName;
        [Newtonsoft.Json.JsonProperty(PropertyName = "ownername")] 
        public string author;
        /// <summary>
        /// A string here, while LobbyItem, LobbyRecommandItem and LobbyScoreItem read "score" as a
        /// double, so parse it before any arithmetic.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "score")] 
        public string score;
        [Newtonsoft.Json.JsonProperty(PropertyName = "scorenumber")] 
        public int scoreCount;
        /// <summary>
        /// This is the JSON "screenshot" array, while LobbyUpdateProductBody sends "screenshot" as
        /// one string.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "screenshot")] 
        public string[] bannerIds;
        [Newtonsoft.Json.JsonProperty(PropertyName = "releasetime")] 
        public DateTime releaseTime;
        [Newtonsoft.Json.JsonProperty(PropertyName = "version")] 
        public string version;
        [Newtonsoft.Json.JsonProperty(PropertyName = "introduction")] 
        public string introduction;
        [Newtonsoft.Json.JsonProperty(PropertyName = "update_content")]
        public string updateInformation;
        /// <summary>
        /// isCollected and isSetScore arrive as ints, not bools, so compare them against numbers.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "is_collected")] 
        public int isCollected;
        [Newtonsoft.Json.JsonProperty(PropertyName = "is_set_score")] 
        public int isSetScore;
        /// <summary>
        /// Both tag keys are arrays here, but LobbyUpdateProductBody sends them as single strings.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "edu_tags")] 
        public string[] eduTags;
        [Newtonsoft.Json.JsonProperty(PropertyName = "game_tags")] 
        public string[] gameTags;
        [Newtonsoft.Json.JsonProperty(PropertyName = "icon")] 
        public string iconId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "user_score")] 
        public int userScore;
        /// <summary>
        /// "flag" and "statement" fill status and failInfo, the same pairing FrontCategoryResItem
        /// uses.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "flag")] 
        public int status;
        [Newtonsoft.Json.JsonProperty(PropertyName = "statement")] 
        public string failInfo;
        /// <summary>
        /// The nested "score_info" object is read into LobbyScoreItem, which includes the per-star
        /// counts.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "score_info")] 
        public LobbyScoreItem lobbyScoreItem;
        [Newtonsoft.Json.JsonProperty(PropertyName = "platform_info")]
        public LobbyPlatformItem lobbyPlatformItem;
    }
}
