/*
 * Maps a school record from JSON onto its id and name strings through Newtonsoft.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient
{
    public class SchoolItem
    {
        [JsonProperty("school_id")]
        public string school_id;

        [JsonProperty("school_name")]
        public string school_name;
    }
}
