/*
 * Pairs a session string with a path, under the JSON keys session and path.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class SetAvatarSessionInfo
    {
        [JsonProperty("session")]
        public string session;

        [JsonProperty("path")]
        public string path;
    }
}
