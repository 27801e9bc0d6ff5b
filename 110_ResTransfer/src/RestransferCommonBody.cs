using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System;
using System.Text;

namespace ResTransfer
{
    // 通用返回体
    public class CommonResponceBody
    {
        public CommonResponceBody() { }
        [JsonProperty(PropertyName = "process_state")]
        public string strProcessState;
        [JsonProperty(PropertyName = "process_code")]
        public string strProcessCode;
    }

    // 上传接口返回体
    public class UploadResponceBody
    {
        [JsonProperty(PropertyName = "access_key")]
        public string access_key;
        [JsonProperty(PropertyName = "access_method")]
        public string access_method;
        [JsonProperty(PropertyName = "access_url")]
        public string access_url;
        [JsonProperty(PropertyName = "preview")]
        public Dictionary<string, string> preview;

        [JsonProperty(PropertyName = "uuid")]
        public string uuid;
        [JsonProperty(PropertyName = "session_id")]
        public string session_id;
        [JsonProperty(PropertyName = "dist_path")]
        public string dist_path;
        /// <summary>
        /// Has no JsonProperty, so its key comes from the contract resolver. Under SdpJsonConverter
        /// errorMsg becomes error_msg, and it is written out like any other public field.
        /// </summary>
        public string errorMsg;

    }

    // 上传接口发送体
    public class UploadDataBody
    {
        [JsonProperty(PropertyName = "path")]
        public string path;
        [JsonProperty(PropertyName = "name")]
        public string name;
        [JsonProperty(PropertyName = "scope")]
        public string scope;

    }

    // 下载接口返回体
    public class DownloadResponceBody
    {
        [JsonProperty(PropertyName = "access_key")]
        public string access_key;
        [JsonProperty(PropertyName = "access_method")]
        public string access_method;
        [JsonProperty(PropertyName = "access_url")]
        public string access_url;
        [JsonProperty(PropertyName = "preview")]
        public Dictionary<string, string> preview;
        [JsonProperty(PropertyName = "session_id")]
        public string session_id;
        [JsonProperty(PropertyName = "uuid")]
        public string uuid;
        [JsonProperty(PropertyName = "dist_path")]
        public string dist_path;
        public string errorMsg;
    }

    // 生命周期item
    public class LifeCycleItem
    {
        /// <summary>
        /// Json.NET picks this public parameterless constructor when deserializing. A read-back
        /// item therefore holds exactly the status and enable values from the JSON, not the
        /// defaults set by the other constructor.
        /// </summary>
        public LifeCycleItem() { }
        /// <summary>
        /// Starts a new life-cycle entry. Status becomes the text "CREATED" (the ResLifeCycleStatus
        /// member name) and enable becomes true. Publisher, provider, the two times and provider
        /// mode stay null, and the serializer writes them as JSON null because the settings keep
        /// null values.
        /// </summary>
        public LifeCycleItem(string version, string creator)
        {
            this.version = version;
            status = ResLifeCycleStatus.CREATED.ToString();
            enable = true;
            this.creator = creator;
        }

        [JsonProperty(PropertyName = "version")]
        public string version;
        [JsonProperty(PropertyName = "status")]
        public string status;
        [JsonProperty(PropertyName = "enable")]
        public bool enable;
        [JsonProperty(PropertyName = "creator")]
        public string creator;
        [JsonProperty(PropertyName = "publisher")]
        public string publisher;
        [JsonProperty(PropertyName = "provider")]
        public string provider;
        [JsonProperty(PropertyName = "provider_source")]
        public string providerSource;
        [JsonProperty(PropertyName = "create_time")]
        public string createTime;
        [JsonProperty(PropertyName = "last_update")]
        public string lastUpdate;
        [JsonProperty(PropertyName = "provider_mode")]
        public string providermode;
    }

    // 生命周期提交信息
    public class ResLifeCycleUpdateInfoData
    {
        [JsonProperty(PropertyName = "identifier")]
        public string identifier;
        [JsonProperty(PropertyName = "contribute_time")]
        public string contributeTime;
        [JsonProperty(PropertyName = "target_name")]
        public string targetName;
        [JsonProperty(PropertyName = "target_type")]
        public string targetType;
        [JsonProperty(PropertyName = "target_id")]
        public string targetID;
        [JsonProperty(PropertyName = "message")]
        public string message;
        [JsonProperty(PropertyName = "lifecycle_status")]
        public string lifeCycleStatus;
        [JsonProperty(PropertyName = "process")]
        public string process;
        [JsonProperty(PropertyName = "role_id")]
        public string roleID;
        [JsonProperty(PropertyName = "role_name")]
        public string roleName;

        /// <summary>
        /// isSuccess defaults to true and ErrorMsg to empty, so an object built without setting
        /// them reads as a success with no message. Lacking JsonProperty, they are keyed is_success
        /// and error_msg under SdpJsonConverter.
        /// </summary>
        public bool isSuccess = true;
        public string ErrorMsg = "";
    }

    // 教育信息item
    public class EducationInfoItem
    {
        [JsonProperty(PropertyName = "interactivity")]
        public int interactivity;
        [JsonProperty(PropertyName = "interactivity_level")]
        public int interactivityLevel;
        [JsonProperty(PropertyName = "end_user_type")]
        public string endUserType;
        [JsonProperty(PropertyName = "semantic_density")]
        public string semanticDensity;
        [JsonProperty(PropertyName = "context")]
        public string context;
        [JsonProperty(PropertyName = "age_range")]
        public string ageRange;
        [JsonProperty(PropertyName = "difficulty")]
        public string difficulty;
        [JsonProperty(PropertyName = "learning_time")]
        public string learningTime;
        [JsonProperty(PropertyName = "language")]
        public string language;
    }

    // copyright item
    public class CopyRightItem
    {
        public CopyRightItem() { }
        /// <summary>
        /// The three-argument form always sets has_right to false; the four-argument overload below
        /// is the way to record that the right is held.
        /// </summary>
        public CopyRightItem(string strRight, string strDec, string strAuthor)
        {
            right = strRight;
            description = strDec;
            author = strAuthor;
            has_right = false;
        }

        public CopyRightItem(string strRight, string strDec, string strAuthor, bool hasRight)
        {
            right = strRight;
            description = strDec;
            author = strAuthor;
            has_right = hasRight;
        }

        [JsonProperty(PropertyName = "right")]
        public string right;
        [JsonProperty(PropertyName = "description")]
        public string description;
        [JsonProperty(PropertyName = "author")]
        public string author;
        /// <summary>
        /// This attribute names no key, so the key comes from the field name has_right. The
        /// resolver leaves it unchanged because it contains no uppercase letters.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool has_right;
    }

    // 技术要求item
    public class RequirementItem
    {
        public RequirementItem() { }
        public RequirementItem(string strType, string strName)
        {
            type = strType;
            name = strName;
        }

        [JsonProperty(PropertyName = "type")]
        public string type;
        [JsonProperty(PropertyName = "name")]
        public string name;
        [JsonProperty(PropertyName = "min_version")]
        public string minVersion;
        [JsonProperty(PropertyName = "max_version")]
        public string maxVersion;
        [JsonProperty(PropertyName = "installation")]
        public string installation;
        [JsonProperty(PropertyName = "installation_file")]
        public string installationFile;
        [JsonProperty(PropertyName = "value")]
        public string value;

    }

    // 技术信息item
    public class TechInfoItem
    {
        public TechInfoItem() { }
        /// <summary>
        /// Builds the tech entry for one file with printable forced to true. Entry and requirements
        /// stay null until set separately.
        /// </summary>
        public TechInfoItem(long filesize, string filepath, string fileformat, string md5code)
        {
            size = filesize;
            location = filepath;
            printable = true;
            format = fileformat;
            md5 = md5code;
        }

        [JsonProperty(PropertyName = "size")]
        public long size;
        [JsonProperty(PropertyName = "location")]
        public string location;
        [JsonProperty(PropertyName = "printable")]
        public bool printable;
        [JsonProperty(PropertyName = "format")]
        public string format;
        [JsonProperty(PropertyName = "md5")]
        public string md5;
        [JsonProperty(PropertyName = "entry")]
        public string entry;
        [JsonProperty(PropertyName = "requirements")]
        public List<RequirementItem> requirements;
    }



    // 分类项item
    public class CategoryItem
    {
        public CategoryItem() { }
        /// <summary>
        /// taxonpath is set to an empty string rather than left null, so it serializes as "".
        /// Identifier and taxonname stay null and serialize as null.
        /// </summary>
        public CategoryItem(string strTaxoncode)
        {
            taxonpath = "";
            taxoncode = strTaxoncode;
        }
        [JsonProperty(PropertyName = "taxonpath")]
        public string taxonpath;
        [JsonProperty(PropertyName = "taxoncode")]
        public string taxoncode;
        [JsonProperty(PropertyName = "identifier")]
        public string identifier;
        [JsonProperty(PropertyName = "taxonname")]
        public string taxonname;

    }

    //权限范围item
    public class CoverageItem
    {
        public CoverageItem() { }
        /// <summary>
        /// Fills the fixed coverage values: targetType "Org", target "nd" and strategy "OWNER".
        /// Only the title varies.
        /// </summary>
        public CoverageItem(string strTargetTitle)
        {
            targetType = "Org";
            target = "nd";
            targetTitle = strTargetTitle;
            strategy = "OWNER";
        }

        /// <summary>
        /// Joins type, target and strategy with slashes and leaves out the title. With the
        /// constructor defaults the result is Org/nd/OWNER.
        /// </summary>
        public string GetCoverage()
        {
            return string.Format("{0}/{1}/{2}", targetType, target, strategy);
        }
        [JsonProperty(PropertyName = "target_type")]
        public string targetType;
        [JsonProperty(PropertyName = "target")]
        public string target;
        [JsonProperty(PropertyName = "target_title")]
        public string targetTitle;
        [JsonProperty(PropertyName = "strategy")]
        public string strategy;
    }

    /// <summary>
    /// Flat coverage record whose snake_case field names double as JSON keys. Unlike CoverageItem,
    /// it also names the resource and resource type it applies to.
    /// </summary>
    public class CoverageInfoBody
    {
        [JsonProperty(PropertyName = "identifier")]
        public string identifier;
        [JsonProperty(PropertyName = "target")]
        public string target;
        [JsonProperty(PropertyName = "target_type")]
        public string target_type;
        [JsonProperty(PropertyName = "strategy")]
        public string strategy;
        [JsonProperty(PropertyName = "target_title")]
        public string target_title;
        [JsonProperty(PropertyName = "resource")]
        public string resource;
        [JsonProperty(PropertyName = "resource_type")]
        public string resource_type;
    }


    // 关联关系item
    public class RelationItem
    {
        public RelationItem() { }
        /// <summary>
        /// A new relation defaults to source type "assets", relation type "ASSOCIATE" and enabled;
        /// tags stays null.
        /// </summary>
        public RelationItem(string strSource)
        {
            source = strSource;
            sourceType = "assets";
            relationType = "ASSOCIATE";
            enable = true;
        }

        [JsonProperty(PropertyName = "source")]
        public string source;
        [JsonProperty(PropertyName = "source_type")]
        public string sourceType;
        [JsonProperty(PropertyName = "relation_type")]
        public string relationType;
        [JsonProperty(PropertyName = "tags")]
        public List<string> tags;
        [JsonProperty(PropertyName = "enable")]
        public bool enable;
    }

    // 资源信息请求体
    public class ResInforBody
    {
        [JsonProperty(PropertyName = "title")]
        public string title;
        /// <summary>
        /// Has no JsonProperty, so under SdpJsonConverter UserID is keyed user_id. The run of
        /// capitals "ID" gets one underscore before it and none inside it.
        /// </summary>
        public string UserID;

        [JsonProperty(PropertyName = "global_title")]
        public Dictionary<string, string> global_title;
        [JsonProperty(PropertyName = "global_description")]
        public Dictionary<string, string> global_description;
        [JsonProperty(PropertyName = "global_tags")]
        public Dictionary<string, string> global_tags;
        [JsonProperty(PropertyName = "global_kewords")]
        public Dictionary<string, string> global_kewords;

        [JsonProperty(PropertyName = "language")]
        public string language;
        [JsonProperty(PropertyName = "description")]
        public string description;
        [JsonProperty(PropertyName = "keywords")]
        public List<string> keywords;
        [JsonProperty(PropertyName = "tags")]
        public List<string> tags;
        [JsonProperty(PropertyName = "preview")]
        public Dictionary<string, string> preview;
        /// <summary>
        /// Values are untyped, so what each custom property deserializes to depends on the JSON
        /// value rather than on a declared class.
        /// </summary>
        [JsonProperty(PropertyName = "custom_properties")]
        public Hashtable custom_properties;

        [JsonProperty(PropertyName = "life_cycle")]
        public LifeCycleItem life_cycle;
        [JsonProperty(PropertyName = "education_info")]
        public EducationInfoItem education_info;
        [JsonProperty(PropertyName = "copyright")]
        public CopyRightItem copyright;
        [JsonProperty(PropertyName = "tech_info")]
        public Dictionary<string, TechInfoItem> tech_info;
        [JsonProperty(PropertyName = "categories")]
        public Dictionary<string, List<CategoryItem>> categories;
        [JsonProperty(PropertyName = "coverages")]
        public List<CoverageItem> coverages;
        [JsonProperty(PropertyName = "relations")]
        public List<RelationItem> relations;

        [JsonProperty(PropertyName = "identifier")]
        public string identifier;
    }

    // 资源列表请求体
    public class ResListBody
    {
        /// <summary>
        /// limit and total are strings in this body, whereas ResCategoryBody types total as int, so
        /// the same numeric total is read into different types by the two.
        /// </summary>
        [JsonProperty(PropertyName = "limit")]
        public string limit;
        [JsonProperty(PropertyName = "total")]
        public string total;
        [JsonProperty(PropertyName = "items")]
        public List<ResInforBody> items;

    }

    // 资源维度的item
    public class ResCategoryItem
    {
        [JsonProperty(PropertyName = "identifier")]
        public string identifier;
        [JsonProperty(PropertyName = "title")]
        public string title;
        [JsonProperty(PropertyName = "short_name")]
        public string short_name;
        [JsonProperty(PropertyName = "nd_code")]
        public string nd_code;
        [JsonProperty(PropertyName = "parent")]
        public string parent;
        [JsonProperty(PropertyName = "description")]
        public string description;
        [JsonProperty(PropertyName = "order_num")]
        public int order_num;
        [JsonProperty(PropertyName = "gb_code")]
        public string gb_code;
        /// <summary>
        /// Private but still mapped, because Json.NET reads and writes non-public members that
        /// carry JsonProperty.
        /// </summary>
        [JsonProperty(PropertyName = "category")]
        private string category;
        [JsonProperty(PropertyName = "dimension_path")]
        public string dimension_path;
        [JsonProperty(PropertyName = "preview")]
        public string preview;
        [JsonProperty(PropertyName = "is_default")]
        public int is_default;
        [JsonProperty(PropertyName = "creator")]
        public string creator;
        [JsonProperty(PropertyName = "create_time")]
        public string create_time;
        [JsonProperty(PropertyName = "last_update")]
        public string last_update;
    }

    // 资源维度列表的body
    public class ResCategoryBody
    {
        [JsonProperty(PropertyName = "limit")]
        public string limit;
        [JsonProperty(PropertyName = "total")]
        public int total;
        /// <summary>
        /// Initialized at construction, so listCategory is an empty list rather than null when the
        /// JSON has no items key. When items is present, Json.NET fills this existing list.
        /// </summary>
        [JsonProperty(PropertyName ="items")]
        public List<ResCategoryItem> listCategory = new List<ResCategoryItem>();
    }

    // Json返回体结构
    [Serializable]
    public class TagsBody
    {

        /// <summary>
        /// Keys come from the field names. Since these are lowercase with underscores,
        /// SdpJsonConverter's resolver leaves them as written; for example, rel_id stays rel_id.
        /// </summary>
        public string total;
        public List<InodeItem> items = new List<InodeItem>();

        [Serializable]
        public class InodeItem
        {
            public string rel_id;
            public string category_code;
            public string tag_name;
            public string tag_id;
        }
    }


    // 自定义Json序列化转换器
    public class SdpJsonConverter
    {
        /// <summary>
        /// Shared by ToJson and FromJson, so both directions use the same naming and date rules.
        /// The static constructor builds it once, before first use.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings settings;

        static SdpJsonConverter()
        {
            settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.ContractResolver = new SdpDefaultContractResolver();
            // Replaces the converter list with a single ISO date converter. DateTime values are
            // written with up to three fraction digits, with trailing zeros dropped by the F
            // specifiers. K appends the zone: Z for UTC, an offset such as +08:00 for local time,
            // or nothing for an unspecified kind.
            settings.Converters = new Newtonsoft.Json.JsonConverter[]
                                      {
                                          new Newtonsoft.Json.Converters.IsoDateTimeConverter
                                              {
                                                  DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFK"
                                              }
                                      };
        }

        public static string ToJson(object value)
        {
            // Formatting.None writes compact JSON with no indentation or line breaks.
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            // Deserializes with the same settings, so snake_case keys map back onto members named
            // in camel or Pascal case; for example, a key error_msg fills errorMsg.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, settings);
        }

        public class SdpDefaultContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Property names pass through this conversion. A name already in lowercase snake_case,
            /// such as access_key, comes out unchanged.
            /// </summary>
            protected override string ResolvePropertyName(string propertyName)
            {
                return ToLowerCaseWithUnderscores(propertyName);
            }

            /// <summary>
            /// Converts camel or Pascal case to lowercase with underscores in one pass, dropping a
            /// leading underscore. An underscore is inserted before an uppercase letter only when
            /// the previous character was not uppercase, output already exists, and that output
            /// does not end in '_'. So errorMsg gives error_msg, UserID gives user_id, and a run of
            /// capitals such as HTMLParser gives htmlparser with no break.
            /// </summary>
            private string ToLowerCaseWithUnderscores(string input)
            {
                if (input == null) { return null; }
                var length = input.Length;
                // Twice the input length is an upper bound, since at most one underscore is added
                // per input character.
                var builder = new StringBuilder(length * 2);
                // outputLength tracks builder.Length so the last written character can be checked
                // directly.
                var outputLength = 0;
                bool lastCharacterWasUpper = false;
                for (var i = 0; i < length; i++)
                {
                    var current = input[i];
                    // Skips only an underscore in the first position, so _Name becomes name;
                    // underscores later in the name are kept.
                    if (i > 0 || current != '_')
                    {
                        if (char.IsUpper(current))
                        {
                            // The check on builder[outputLength - 1] stops a doubled underscore,
                            // so a_B gives a_b rather than a__b.
                            if (!lastCharacterWasUpper && outputLength > 0 && builder[outputLength - 1] != '_')
                            {
                                builder.Append('_');
                                outputLength++;
                            }
                            current = char.ToLower(current);
                            lastCharacterWasUpper = true;
                        }
                        else
                        {
                            lastCharacterWasUpper = false;
                        }
                        builder.Append(current);
                        outputLength++;
                    }
                }
                // If nothing was written, as for the name "_", the original input is returned
                // unchanged.
                return outputLength > 0 ? builder.ToString() : input;
            }
        }
    }

}
