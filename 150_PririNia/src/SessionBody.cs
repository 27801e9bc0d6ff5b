/*
 * Session details from the server: resource and session ids, upload host, target paths for the
 * content and the cover, and a version. Each field maps to a snake_case JSON key.
 */
using System;
using Newtonsoft.Json;

namespace PririNia
{
    [Serializable]
    public class SessionBody
    {
        [JsonProperty("resource_id")] public string ResourceId;
        [JsonProperty("session_id")] public string SessionId;
        [JsonProperty("upload_host")] public string UploadHost;
        [JsonProperty("dist_path")] public string DistPath;
        [JsonProperty("cover_dist_path")] public string CoverDistPath;
        [JsonProperty("version")] public string Version;
    }
}
