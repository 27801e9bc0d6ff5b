using System;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Bean
{
    /// <summary>
    /// 详细信息
    /// </summary>
    [Serializable]
    public class DownloadBody
    {
        /// <summary>
        /// resourceId
        /// </summary>
        [JsonProperty("resource_id")]
        public string ResourceId;

        /// <summary>
        /// 缩略图
        /// </summary>
        [JsonProperty("cover_download_url")]
        public string Cover;

        /// <summary>
        /// 下载地址
        /// </summary>
        [JsonProperty("download_url")]
        public string DownloadUrl;

        /// <summary>
        /// 资源格式
        /// </summary>
        [JsonProperty("format")]
        public string Format;

        /// <summary>
        /// 资源大小
        /// </summary>
        [JsonProperty("size")]
        public string Size;

        /// <summary>
        /// md5
        /// </summary>
        [JsonProperty("md5")]
        public string Md5;

        /// <summary>
        /// 资源入口
        /// </summary>
        [JsonProperty("entry")]
        public string Entry;

        /// <summary>
        /// 平台
        /// </summary>
        [JsonProperty("platform")]
        public string Platform;

        /// <summary>
        /// 分类
        /// </summary>
        [JsonProperty("category")]
        public string Category;

        /// <summary>
        /// 版本ID
        /// </summary>
        [JsonProperty("version")]
        public string Version;

        /// <summary>
        /// 版本名称
        /// </summary>
        [JsonProperty("version_name")]
        public string VersionName;
    }
}
