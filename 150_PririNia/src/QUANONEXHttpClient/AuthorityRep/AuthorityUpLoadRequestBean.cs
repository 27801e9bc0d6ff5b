/*
 * Two JSON shapes for the authority space: a request that describes a resource to register, and
 * the server's record of a resource. Every field is a string, including format type and times.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.AuthorityRep
{
    /// <summary>
    /// Request body that carries resource_dentry_id, pattern_path and custom tags alongside the
    /// ids; any field left unset stays null.
    /// </summary>
    public class AuthorityUpLoadRequestBean
    {
        [JsonProperty("school_id")]
        public string schoolId;

        [JsonProperty("session_id")]
        public string sessionId;

        [JsonProperty("resource_id")]
        public string resourceId;

        [JsonProperty("resource_dentry_id")]
        public string resourceDentryId;

        [JsonProperty("title")]
        public string title;

        [JsonProperty("description")]
        public string description;

        [JsonProperty("custom_tags")]
        public string customTags;

        [JsonProperty("pattern_path")]
        public string patternPath;

        [JsonProperty("format_type")]
        public string formatType;

    }

    /// <summary>
    /// Reply record in which the JSON key id maps to resId; update and create times are kept as
    /// unparsed strings.
    /// </summary>
    public class AuthorityResResponseBean
    {

        [JsonProperty("id")]
        public string resId;

        [JsonProperty("name")]
        public string name;

        [JsonProperty("format_type")]
        public string formatType;

        [JsonProperty("program_type")]
        public string programType;

        [JsonProperty("description")]
        public string description;

        [JsonProperty("update_time")]
        public string updateTime;

        [JsonProperty("create_time")]
        public string createTime;

        [JsonProperty("user_id")]
        public string userId;
    }
}
