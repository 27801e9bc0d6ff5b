/*
 * Upload session details: resource and session ids, destination paths for the file and its cover,
 * a version, and the host, which upload_host stores in upLoadUrl.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class UpLoadInfo
    {
        [JsonProperty("resource_id")]
        public string resourceId;

        [JsonProperty("session_id")]
        public string sessionId;

        [JsonProperty("dist_path")]
        public string distPath;

        [JsonProperty("cover_dist_path")]
        public string coverDistPath;

        [JsonProperty("version")]
        public string version;

        [JsonProperty("upload_host")]
        public string upLoadUrl;
    }
}
