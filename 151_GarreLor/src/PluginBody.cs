/*
 * JSON shape of a plugin version record. Each field is bound by JsonProperty to a snake_case key
 * such as build_version; all values, including status and both times, stay as raw strings with no
 * parsing.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace GarreLor
{
    [System.Serializable]
    class PluginBody
    {
        [JsonProperty("id")]
        public string Id;
        [JsonProperty("version")]
        public string Version;
        [JsonProperty("build_version")]
        public string BuildVersion;
        [JsonProperty("change_reason")]
        public string ChangeReason;
        [JsonProperty("source_file")]
        public string SourceFile;
        [JsonProperty("status")]
        public string Status;
        [JsonProperty("plugin_id")]
        public string PluginId;
        [JsonProperty("creator")]
        public string Creator;
        [JsonProperty("changer")]
        public string Changer;
        [JsonProperty("create_time")]
        public string CreateTime;
        [JsonProperty("update_time")]
        public string UpdateTime;
    }
}
