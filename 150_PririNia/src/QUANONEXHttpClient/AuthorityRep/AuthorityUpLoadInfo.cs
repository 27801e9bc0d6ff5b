/*
 * Upload descriptor for the authority space: the resource and session ids, the upload host
 * (upload_host stored in upLoadHost) and the destination path.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.AuthorityRep
{
    [Serializable]
    public class AuthorityUpLoadInfo
    {
        
        [JsonProperty("resource_id")]
        public string resourceId;

        [JsonProperty("session_id")]
        public string sessionId;

        [JsonProperty("upload_host")]
        public string upLoadHost;

        [JsonProperty("dist_path")]
        public string distPath;
    }
}
