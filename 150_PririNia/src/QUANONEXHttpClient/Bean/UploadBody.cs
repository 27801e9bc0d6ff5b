using System;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Bean
{
    /// <summary>
    /// Upload session details from the server: where to put the package and cover, and under which
    /// version.
    /// </summary>
    [Serializable]
    public class UploadBody
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        [JsonProperty("resource_id")]
        public string ResourceId;

        /// <summary>
        /// 上传任务ID
        /// </summary>
        [JsonProperty("session_id")]
        public string SessionId;

        /// <summary>
        /// 资源包上传目的地（host域名）
        /// </summary>
        [JsonProperty("upload_host")]
        public string UploadHost;

        /// <summary>
        /// 资源包上传目录（path路径）
        /// </summary>
        [JsonProperty("dist_path")]
        public string DistPath;

        /// <summary>
        /// 资源封面上传目录
        /// </summary>
        [JsonProperty("cover_dist_path")]
        public string CoverDistPath;

        /// <summary>
        /// 版本号
        /// </summary>
        [JsonProperty("version")]
        public string Version;
    }
}
