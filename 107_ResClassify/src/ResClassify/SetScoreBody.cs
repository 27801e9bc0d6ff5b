/*
 * Request body for rating an app version. Chained setters fill the app id, version and score.
 */
using Newtonsoft.Json;

namespace ResClassify
{
    [System.Serializable]
    public class SetScoreBody
    {
        public SetScoreBody SetAppId(string appId)
        {
            this.appId = appId;
            return this;
        }
        
        public SetScoreBody SetVersion(string version)
        {
            this.version = version;
            return this;
        }
        
        public SetScoreBody SetScore(int score)
        {
            this.score = score;
            return this;
        }
        [JsonProperty("app_id")] 
        public string appId;
        /// <summary>
        /// An int, so fractional scores cannot be sent. LobbyUserScoreItem also reads the "score"
        /// key as an int.
        /// </summary>
        [JsonProperty("score")] 
        public int score;
        [JsonProperty("version")]
        public string version;
    }
}
