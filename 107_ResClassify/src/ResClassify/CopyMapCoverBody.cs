/*
 * Request body that sets the cover for a session. The constructor fills all three fields, and the
 * two constants are the cover_type values defined in code.
 */
using Newtonsoft.Json;

namespace ResClassify
{
    [System.Serializable]
    public class CopyMapCoverBody
    {
        public const string COVER_TYPE_COMMON = "common";
        public const string COVER_TYPE_360 = "360";

        /// <summary>
        /// Nothing is checked here, so any string, including null, goes straight into the body.
        /// </summary>
        public CopyMapCoverBody(string sessionId, string coverDentryId, string coverType)
        {
            this.sessionId = sessionId;
            this.coverDentryId = coverDentryId;
            this.coverType = coverType;
        }
        [JsonProperty("session_id")] public string sessionId;
        [JsonProperty("cover_dentry_id")] public string coverDentryId;
        [JsonProperty("cover_type")] public string coverType;
    }

}
