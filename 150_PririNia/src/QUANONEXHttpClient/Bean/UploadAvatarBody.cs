/*
 * Avatar upload body with a file path and a scope; the filePath key keeps camelCase.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class UploadAvatarBody
    {
        [JsonProperty("filePath")]
        public string filePath;

        [JsonProperty("scope")]
        public string scope;
    }
}
