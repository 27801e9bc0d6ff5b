/*
 * JSON model for one plugin record: its ids, version and build version, change reason, source
 * file, status, creator and changer ids, and creation and update times. Every value, including the
 * times and the status, is kept as a string, so callers that need numbers or dates must parse
 * them. Each JsonProperty maps a snake_case key to its field.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class PluginBody
    {
        /// <summary>
        /// 插件ID
        /// </summary>
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("version")]
        public string Version;

        [JsonProperty("build_version")]
        public string BuildVersion;

        /// <summary>
        /// 修改原因
        /// </summary>
        [JsonProperty("change_reason")]
        public string ChangeReason;

        /// <summary>
        /// 源文件
        /// </summary>
        [JsonProperty("source_file")]
        public string SourceFile;
        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("status")]
        public string Status;

        /// <summary>
        /// Read from "plugin_id", which is a separate key from "id", so the two fields can hold
        /// different values.
        /// </summary>
        [JsonProperty("plugin_id")]
        public string PluginId;
        /// <summary>
        /// 创建者id
        /// </summary>
        [JsonProperty("creator")]
        public string Creator;

        /// <summary>
        /// 修改者id
        /// </summary>
        [JsonProperty("changer")]
        public string Changer;

        /// <summary>
        /// createTime 
        /// </summary>
        [JsonProperty("create_time")]
        public string CreateTime;

        /// <summary>
        /// updateTime 修改时间
        /// </summary>
        [JsonProperty("update_time")]
        public string UpdateTime;


    }
}
