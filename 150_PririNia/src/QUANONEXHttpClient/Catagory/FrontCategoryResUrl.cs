/*
 * Single-field response holding a resource URL read from the JSON key "url".
 */
using System;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    [Serializable]
    public class FrontCategoryResUrl
    {
        [JsonProperty("url")]
        public string url;
    }
}
