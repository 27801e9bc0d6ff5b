/*
 * Groups Json.NET payload classes as nested types, each mapping snake_case JSON keys onto fields
 * through JsonProperty. The outer class holds no data.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient
{
    /// <summary>The school library's (认证校本库) request and response payloads, beside ThemePackBean and PersonalRepBean.</summary>
    public class AuthorityRepBean
    {
        public class SchoolInfo
        {
            /// <summary>
            /// The wire key lives in the attribute. Renaming a field is harmless, but the attribute
            /// string must match the JSON key exactly.
            /// </summary>
            [JsonProperty("school_id")]
            public string id;
            [JsonProperty("school_name")]
            public string name;
        }

        public class EduCategoryInfo
        {
            /// <summary>
            /// target_code_path is stored as code.
            /// </summary>
            [JsonProperty("target_code_path")]
            public string code;
            [JsonProperty("target_name")]
            public string name;
        }

        public class CategoryInfo
        {
            [JsonProperty("id")]
            public string id;
            [JsonProperty("name")]
            public string name;
            [JsonProperty("description")]
            public string description;
            [JsonProperty("icon")]
            public string icon;
        }

        public class ShareResInfo
        {
            /// <summary>
            /// title is stored in name, description in des, and custom_tags in the single string
            /// tag.
            /// </summary>
            [JsonProperty("school_id")]
            public string schoolId;
            [JsonProperty("title")]
            public string name;
            [JsonProperty("description")]
            public string des;
            [JsonProperty("custom_tags")]
            public string tag;
            /// <summary>
            /// pattern_path is stored in category.
            /// </summary>
            [JsonProperty("pattern_path")]
            public string category;
        }

        public class AuthorityRepResInfo
        {
            /// <summary>
            /// Every value here, including both times, is a plain string. Callers parse them.
            /// </summary>
            [JsonProperty("id")]
            public string resId;
            [JsonProperty("title")]
            public string name;
            [JsonProperty("cover")]
            public string cover;
            [JsonProperty("update_time")]
            public string updateTime;
            [JsonProperty("create_time")]
            public string createTime;
            [JsonProperty("format_type")]
            public string formatType;
            [JsonProperty("program_type")]
            public string programType;
            [JsonProperty("description")]
            public string description;
            /// <summary>
            /// The creator key is read into creatorId.
            /// </summary>
            [JsonProperty("creator")]
            public string creatorId;
        }
    }
}
