/*
 * Describes one asset record as it arrives in JSON, with Newtonsoft.Json mapping each snake_case
 * or hyphenated key to a field through JsonProperty. Nested classes mirror the nested objects:
 * titles per locale, preview images, per-variant file entries, life-cycle details and category
 * lists. The only logic is the png_240 property, which picks an image URL and adds the 240 size
 * suffix from ResInfoConfig. Keys missing from the JSON leave fields at their C# defaults, so
 * reference fields such as preview, tech_info or categories may be null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PririNia.QUANONEXHttpClient
{
    public class CategoryAssetsItem
    {
        [JsonProperty("identifier")]
        public string identifier;
        [JsonProperty("m_identifier")]
        public string m_identifier;
        [JsonProperty("title")]
        public string title;
        [JsonProperty("description")]
        public string description;
        [JsonProperty("language")]
        public string language;
        /// <summary>
        /// tags is a list, so a missing key or a JSON null leaves it null rather than empty.
        /// </summary>
        [JsonProperty("tags")]
        public System.Collections.Generic.List<string> tags;

        //title
        [JsonProperty("global_title")]
        public GlobalTitle global_title;

        /// <summary>
        /// 缩略图信息
        /// </summary>
        [JsonProperty("preview")]
        public PreviewItem preview;

        /// <summary>
        /// 技术实现的信息
        /// </summary>
        [JsonProperty("tech_info")]
        public Tech_infoItem tech_info;

        /// <summary>
        /// 生命周期的信息
        /// </summary>
        [JsonProperty("life_cycle")]
        public Life_cycleItem life_cycle;

        /// <summary>
        /// 分类信息
        /// </summary>
        [JsonProperty("categories")]
        public Category categories;

        /// <summary>
        /// Title map keyed by locale code, with underscores in the field names because "zh-CN" and
        /// similar keys are not valid C# identifiers. Unlike the namespace-level GlobalTitle, these
        /// fields have no initial value, so a missing locale reads as null, not "".
        /// </summary>
        public class GlobalTitle
        {
            [JsonProperty("zh-CN")]
            public string zh_CN;

            [JsonProperty("en-US")]
            public string en_US;

            [JsonProperty("zh-HK")]
            public string zh_HK;

            [JsonProperty("ja-JP")]
            public string ja_JP;
        }

        public class PreviewItem
        {
            [JsonProperty("png")]
            public string png;
            [JsonProperty("thumbnail")]
            public string thumbnail;

            /// <summary>
            /// Returns the preview URL with ResInfoConfig.IMAGE_SIZE_240 appended at most once.
            /// Example: png "a.png" gives "a.png?size=240", while png "a.png?size=240" is returned
            /// unchanged.
            /// </summary>
            public string png_240
            {
                get {
                    // A null or empty png triggers the fallback to the thumbnail.
                    if (string.IsNullOrEmpty(this.png))
                    {
                        // This assignment writes into the png field itself. After the first read,
                        // png holds the thumbnail URL, so later reads and any re-serialization see
                        // that value instead of the original empty one.
                        this.png = this.thumbnail;
                    }

                    // Contains is used rather than EndsWith, so the suffix counts as present
                    // wherever it appears in the URL.
                    if (!png.Contains(ResInfoConfig.IMAGE_SIZE_240))
                    {
                        return this.png + ResInfoConfig.IMAGE_SIZE_240;
                    }

                    return this.png;
                }
            }
        }

        /// <summary>
        /// Holds one Tech_infoSubItem per file variant. Each one is null when the JSON omits that
        /// key, so check it before reading location or md5.
        /// </summary>
        public class Tech_infoItem
        {
            [JsonProperty("source")]
            public Tech_infoSubItem source;
            [JsonProperty("href")]
            public Tech_infoSubItem href;
            [JsonProperty("package")]
            public Tech_infoSubItem package;
            [JsonProperty("pc")]
            public Tech_infoSubItem pc;
            [JsonProperty("pc_LOD0")]
            public Tech_infoSubItem pc_LOD0;
            [JsonProperty("web")]
            public Tech_infoSubItem web;
            [JsonProperty("android")]
            public Tech_infoSubItem android;
            [JsonProperty("ios")]
            public Tech_infoSubItem ios;
            [JsonProperty("config")]
            public Tech_infoSubItem config;

            /// <summary>
            /// Shared shape reused for all nine Tech_infoItem fields, so every variant carries the
            /// same size, location, format, md5, entry and requirements data.
            /// </summary>
            public class Tech_infoSubItem
            {
                /// <summary>
                /// This field is a uint, so the JSON size must be a non-negative whole number that
                /// fits in 32 bits for Newtonsoft's conversion to succeed.
                /// </summary>
                [JsonProperty("size")]
                public uint size;

                /// <summary>
                /// 素材的地址
                /// </summary>
                [JsonProperty("location")]
                public string location;

                [JsonProperty("printable")]
                public bool printable;

                /// <summary>
                /// 格式
                /// </summary>
                [JsonProperty("format")]
                public string format;

                /// <summary>
                /// MD5编码
                /// </summary>
                [JsonProperty("md5")]
                public string md5;

                [JsonProperty("entry")]
                public string entry;

                /// <summary>
                /// 关于编辑器版本和程序
                /// </summary>
                [JsonProperty("requirements")]
                public System.Collections.Generic.List<Requirement> requirements;

                /// <summary>
                /// Each requirement is a free-form name/value pair of strings, so numeric or
                /// version values arrive as text.
                /// </summary>
                public class Requirement
                {
                    [JsonProperty("name")]
                    public string name;
                    [JsonProperty("value")]
                    public string value;
                    
                }
                
                
            }
        }

        /// <summary>
        /// 生命周期信息
        /// </summary>
        public class Life_cycleItem
        {
            /// <summary>
            /// 会自动生成，每上传一次新版本后，版本会+1
            /// </summary>
            [JsonProperty("version")]
            public string version;

            /// <summary>
            /// 上一次更新时间
            /// </summary>
            [JsonProperty("last_update")]
            public string last_update;

            /// <summary>
            /// 创建时间
            /// </summary>
            [JsonProperty("create_time")]
            public string create_time;

            /// <summary>
            /// 状态
            /// </summary>
            [JsonProperty("status")]
            public string status;

            /// <summary>
            /// 创建者
            /// </summary>
            [JsonProperty("creator")]
            public string creator;
        }

        /// <summary>
        /// 分类信息传输使用的实体
        /// </summary>
        public class Category
        {
            /// <summary>
            /// 通用维度的ID
            /// </summary>
            [JsonProperty("general_dimension")]
            public System.Collections.Generic.List<ResType> general_dimension;

            /// <summary>
            /// 资源种类ID
            /// </summary>
            [JsonProperty("resources_category")]
            public System.Collections.Generic.List<ResType> resources_category;

            /// <summary>
            /// 资产类型ID
            /// </summary>
            [JsonProperty("assets_type")]
            public System.Collections.Generic.List<ResType> assets_type;

            /// <summary>
            /// 介质类型的ID
            /// </summary>
            [JsonProperty("mediatype")]
            public System.Collections.Generic.List<ResType> mediatype;

            /// <summary>
            /// 建模
            /// </summary>
            [JsonProperty("vrm_category")]
            public System.Collections.Generic.List<ResType> vrm_category;

            /// <summary>
            /// 体素
            /// </summary>
            [JsonProperty("voxel_terrain_finished_product")]
            public System.Collections.Generic.List<ResType> voxel_terrain_finished_product;

            /// <summary>
            /// Category entry pairing a taxon name with a taxon code. This nested class is
            /// unrelated to the ResType string property on CategoryAssetsFilter.
            /// </summary>
            public class ResType
            {
                [JsonProperty("taxonname")]
                public string taxonname;

                [JsonProperty("taxoncode")]
                public string taxoncode;
            }
        }
    }
}
