/*
 * Holds one category node as read from JSON, with its identifier, parent link, codes and
 * timestamps kept as strings, plus a per-locale title. resource_num is also a string, so a count
 * arrives as text and needs parsing before any arithmetic.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient
{
    public class CategoryItem
    {
        [JsonProperty("identifier")]
        public string identifier;
        [JsonProperty("title")]
        public string title;
        [JsonProperty("resource_num")]
        public string resource_num;
        [JsonProperty("classification_code")]
        public string classification_code;
        [JsonProperty("parent")]
        public string parent;
        [JsonProperty("pattern_id")]
        public string pattern_id;
        [JsonProperty("creator")]
        public string creator;
        [JsonProperty("create_time")]
        public string create_time;
        [JsonProperty("last_update")]
        public string last_update;

        /// <summary>
        /// resVersion==1.0.1-2 有这个字段
        /// </summary>
        [JsonProperty("res_type")]
        public string resType;

        [JsonProperty("global_title")]
        public GlobalTitle globalTitle;
    }

    /// <summary>
    /// Every locale starts as string.Empty, so a title whose JSON lacks a locale key reads as ""
    /// rather than null. [Serializable] also lets Unity's serializer store it.
    /// </summary>
    [Serializable]
    public class GlobalTitle
    {
        [JsonProperty("zh-CN")]
        public string zh_CN = string.Empty;

        [JsonProperty("en-US")]
        public string en_US = string.Empty;

        [JsonProperty("zh-HK")]
        public string zh_HK = string.Empty;

        [JsonProperty("ja-JP")]
        public string ja_JP = string.Empty;
    }
}
