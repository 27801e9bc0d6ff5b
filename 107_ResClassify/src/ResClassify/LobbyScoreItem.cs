/*
 * Rating summary read from JSON: the score, the number of ratings, five per-star counts and the
 * last version's score.
 */
namespace ResClassify
{
    public class LobbyScoreItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "score")] 
        public double score;
        [Newtonsoft.Json.JsonProperty(PropertyName = "scorenumber")] 
        public int scoreCount;
        /// <summary>
        /// The counts are ints, so a share such as scoreNum5 / scoreCount truncates unless one side
        /// is cast to double first. For example, 30 of 120 gives 0, not 0.25.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "score5number")]
        public int scoreNum5;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score4number")]
        public int scoreNum4;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score3number")]
        public int scoreNum3;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score2number")]
        public int scoreNum2;
        [Newtonsoft.Json.JsonProperty(PropertyName = "score1number")]
        public int scoreNum1;
        [Newtonsoft.Json.JsonProperty(PropertyName = "last_version_score")]
        public double lastVerScore;
    }
}
