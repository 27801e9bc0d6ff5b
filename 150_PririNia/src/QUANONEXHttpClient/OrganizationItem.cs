/*
 * Maps an organization record from JSON to its id, type and name strings. OrganizationType lists
 * three type values as plain string constants, so they can be compared with org_type as text.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient
{
    public class OrganizationType
    {
        public const string NORMAL = "NORMAL";
        public const string INDEPENDENT = "INDEPENDENT";
        public const string COMMON = "COMMON";
    }

    public class OrganizationItem
    {
        [JsonProperty("org_id")]
        public string org_id;

        [JsonProperty("org_type")]
        public string org_type;

        [JsonProperty("org_name")]
        public string org_name;
    }
}
