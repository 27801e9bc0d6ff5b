/*
 * Body that sets a copy map's cover, made of a session id, a cover dentry id and a cover type.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapCoverBody
    {
        /// <summary>
        /// The two cover type values for coverType. As const members they are static, so they are
        /// not written into the JSON.
        /// </summary>
        public const string COVER_TYPE_COMMON = "common";
        public const string COVER_TYPE_360 = "360";

        [JsonProperty("session_id")]
        public string sessionId;

        [JsonProperty("cover_dentry_id")]
        public string coverDentryId;

        [JsonProperty("cover_type")]
        public string coverType;

        public CopyMapCoverBody(string sessionId, string coverDentryId, string coverType)
        {
            this.sessionId = sessionId;
            this.coverDentryId = coverDentryId;
            this.coverType = coverType;
        }
    }
}
