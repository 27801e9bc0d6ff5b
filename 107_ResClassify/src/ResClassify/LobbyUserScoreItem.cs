/*
 * One user's score for an app version, read from JSON. SetScoreBody sends the same three keys.
 */
namespace ResClassify
{
    public class LobbyUserScoreItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")]
        public string appId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "version")]
        public string version;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score")]
        public int userScore;
    }
}
