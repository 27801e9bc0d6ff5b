/*
 * Response wrapper holding a single url string from JSON.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class UrlResponse
    {
        [JsonProperty("url")]
        public string url;
    }
}
