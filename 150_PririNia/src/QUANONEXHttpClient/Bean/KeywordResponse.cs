/*
 * Holds the default keyword string; the empty constructor allows creation without arguments.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class KeywordResponse
    {
        [JsonProperty("default_keyword")]
        public string defaultKeyWord;
        public KeywordResponse()
        { }
    }
}
