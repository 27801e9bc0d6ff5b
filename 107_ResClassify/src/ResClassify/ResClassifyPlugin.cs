/*
 * Declares the JSON data classes exchanged with the resource services and the component that
 * prepares the classification feature. The nested request and response classes map snake_case JSON
 * keys onto C# fields through Newtonsoft attributes; some fields carry names that differ from
 * their keys. ResClassifyComponent is used through its static Instance. Its Init overloads make
 * sure one persistent GameObject named ServerObj exists with the API service components attached.
 * Most overloads then load the tag dimensions through an Rx subscription, store them with
 * ResInfoConfig and report the outcome through a callback. The isResClassifyInit flag and the
 * cached lists let later calls return at once.
 */
using ResClassify;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HTTPClient;
using ResClassify.Adapter;
using UniRx;
using ResClassify.Scripts.Service;
using ResClassify.Scripts.Adapter;

namespace ResClassify
{
    /// <summary>
    /// 个人资源
    /// </summary>
    [Serializable]
    public class PersonalRepBean
    {
        /// <summary>
        /// Request body for creating a personal repository entry; only the name is sent.
        /// </summary>
        public class PersonalRepCreateRequest
        {
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
        }
        /// <summary>
        /// The server's catalog_id key is read into nodeId, so code working with catalogs uses this
        /// field under that name.
        /// </summary>
        public class PersonalRepNodeInfo
        {
            [Newtonsoft.Json.JsonProperty("catalog_id")]
            public string nodeId;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
        }

        /// <summary>
        /// Upload details returned before a transfer: the ids identify the pending resource and
        /// session, distPath is the target path, and upload_host is read into upLoadUrl.
        /// </summary>
        public class PersonalResUploadInfo
        {
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("session_id")]
            public string sessionId;
            [Newtonsoft.Json.JsonProperty("dist_path")]
            public string distPath;
            [Newtonsoft.Json.JsonProperty("upload_host")]
            public string upLoadUrl;
        }

        /// <summary>
        /// Sends the session_id, resource_id and resource_dentry_id that the upload step produced,
        /// together with the title, format and unity_version of the resource.
        /// </summary>
        public class PersonalResCreateRequest
        {
            [Newtonsoft.Json.JsonProperty("title")]
            public string title;
            [Newtonsoft.Json.JsonProperty("session_id")]
            public string sessionId;
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("resource_dentry_id")]
            public string resDentryId;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("unity_version")]
            public string unityVersion;
        }

        /// <summary>
        /// All timestamps here stay as raw strings; no date parsing happens on this response.
        /// </summary>
        public class PersonalResCreateResponse
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
            [Newtonsoft.Json.JsonProperty("create_time")]
            public string createTime;
            [Newtonsoft.Json.JsonProperty("user_id")]
            public string userId;
        }

        /// <summary>
        /// One entry of a personal resource listing, including tags, sharing flag, creator name and
        /// publish status.
        /// </summary>
        public class PersonalResListResponse
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            /// <summary>
            /// Unlike the other response classes, the two times are typed DateTime, so Newtonsoft
            /// must parse the JSON value as a date and deserialization fails if the text cannot be
            /// read as one.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("update_time")]
            public DateTime updateTime;
            [Newtonsoft.Json.JsonProperty("create_time")]
            public DateTime createTime;
            [Newtonsoft.Json.JsonProperty("user_id")]
            public string userId;
            [Newtonsoft.Json.JsonProperty("tags")]
            public List<string> tags;
            /// <summary>
            /// When allow_share is absent from the JSON, Newtonsoft leaves the initializer value,
            /// so the entry counts as shareable by default.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("allow_share")]
            public bool allowShare = true;
            [Newtonsoft.Json.JsonProperty("creator_name")]
            public string creatorName;
            [Newtonsoft.Json.JsonProperty("publish_status")]
            public string publishStatus;
        }
        /// <summary>
        /// Rename body; the new name is sent under the key title.
        /// </summary>
        public class PersonalResRenameRequest
        {
            [Newtonsoft.Json.JsonProperty("title")]
            public string title;
        }

        /// <summary>
        /// custom_tags is a single string field, not a list, so several tags have to be packed into
        /// one string by the caller.
        /// </summary>
        public class PersonalResUpdateInfoRequest
        {
            [Newtonsoft.Json.JsonProperty("title")]
            public string title;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("custom_tags")]
            public string custom_tags;
        }

        /// <summary>
        /// Wraps a single url returned by the server.
        /// </summary>
        public class PersonalResUrlResponse
        {
            [Newtonsoft.Json.JsonProperty("url")]
            public string url;
        }

        /// <summary>
        /// Move body: nodeId is serialized as target_catalog_id.
        /// </summary>
        public class PersonalResMoveRequest
        {
            [Newtonsoft.Json.JsonProperty("target_catalog_id")]
            public string nodeId;
        }

        /// <summary>
        /// The name field is written under the key title, and both tagId and customTags are sent
        /// with the request.
        /// </summary>
        public class PersonalResApplyResRequest
        {
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("tag_id")]
            public string tagId;
            [Newtonsoft.Json.JsonProperty("custom_tags")]
            public string customTags;
        }

        /// <summary>
        /// The returned id is read into publishResId.
        /// </summary>
        public class PersonalResApplyResResponse
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string publishResId;
        }

        /// <summary>
        /// The id of the copy created by a collect call arrives as new_resource_id.
        /// </summary>
        public class PersonalResCollectResponse
        {
            [Newtonsoft.Json.JsonProperty("new_resource_id")]
            public string collectResId;
        }

        /// <summary>
        /// Combines the source resource id and target catalog with the session and resource ids of
        /// an upload, plus title and format.
        /// </summary>
        public class PersonalResCollectRequest
        {
            [Newtonsoft.Json.JsonProperty("source_resource_id")]
            public string sourceResId;
            [Newtonsoft.Json.JsonProperty("catalog_id")]
            public string catalogId;
            [Newtonsoft.Json.JsonProperty("session_id")]
            public string sessionId;
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("resource_dentry_id")]
            public string resDentryId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string title;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
        }

        /// <summary>
        /// Holds only the status string of a transfer result; its values are not interpreted here.
        /// </summary>
        public class TransUploadResult
        {
            [Newtonsoft.Json.JsonProperty("status")]
            public string Status;
        }
    }

    /// <summary>
    /// 待审核认证校本库沙盘
    /// </summary>
    public class SandboxWordItem
    {
        /// <summary>
        /// Each item pairs an id with one tag string.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string id;
        [Newtonsoft.Json.JsonProperty("tag")]
        public string tag;
    }

    /// <summary>
    /// 认证校本库
    /// </summary>
    public class AuthorityRepBean
    {
        /// <summary>
        /// school_id and school_name are read into the shorter id and name fields.
        /// </summary>
        public class SchoolInfo
        {
            [Newtonsoft.Json.JsonProperty("school_id")]
            public string id;
            [Newtonsoft.Json.JsonProperty("school_name")]
            public string name;
        }

        /// <summary>
        /// Category entries use target_code_path as their code and target_name as their name.
        /// </summary>
        public class EduCategoryInfo
        {
            [Newtonsoft.Json.JsonProperty("target_code_path")]
            public string code;
            [Newtonsoft.Json.JsonProperty("target_name")]
            public string name;
        }

        public class CategoryInfo
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string id;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("icon")]
            public string icon;
        }

        /// <summary>
        /// The field names differ from the keys: name is title, des is description, tag is
        /// custom_tags and category is pattern_path.
        /// </summary>
        public class ShareResInfo
        {
            [Newtonsoft.Json.JsonProperty("school_id")]
            public string schoolId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("description")]
            public string des;
            [Newtonsoft.Json.JsonProperty("custom_tags")]
            public string tag;
            [Newtonsoft.Json.JsonProperty("pattern_path")]
            public string category;
        }

        /// <summary>
        /// Entry for a resource submitted to a school; times stay strings.
        /// </summary>
        public class SchoolSubmitInfo
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
        }

        /// <summary>
        /// The creator key is read into creatorId.
        /// </summary>
        public class AuthorityRepResInfo
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
            [Newtonsoft.Json.JsonProperty("create_time")]
            public string createTime;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("creator")]
            public string creatorId;
        }

        /// <summary>
        /// Marked Serializable as well as carrying JSON attributes, so it can also go through
        /// serializers that need that attribute.
        /// </summary>
        [Serializable]
        public class AuthorityUpLoadInfo
        {
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resourceId;
            [Newtonsoft.Json.JsonProperty("session_id")]
            public string sessionId;
            [Newtonsoft.Json.JsonProperty("upload_host")]
            public string upLoadHost;
            [Newtonsoft.Json.JsonProperty("dist_path")]
            public string distPath;
        }

        /// <summary>
        /// Upload request for the school library, combining upload session data with school,
        /// descriptive fields, pattern_path and format.
        /// </summary>
        public class AuthorityUpLoadRequestBean
        {
            [Newtonsoft.Json.JsonProperty("school_id")]
            public string schoolId;
            [Newtonsoft.Json.JsonProperty("session_id")]
            public string sessionId;
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resourceId;
            [Newtonsoft.Json.JsonProperty("resource_dentry_id")]
            public string resourceDentryId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string title;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("custom_tags")]
            public string customTags;
            [Newtonsoft.Json.JsonProperty("pattern_path")]
            public string patternPath;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
        }

        /// <summary>
        /// Same shape as PersonalResCreateResponse, returned for the school library.
        /// </summary>
        public class AuthorityResResponseBean
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
            [Newtonsoft.Json.JsonProperty("create_time")]
            public string createTime;
            [Newtonsoft.Json.JsonProperty("user_id")]
            public string userId;
        }
    }

    public class OrganizationItem
    {
        /// <summary>
        /// Possible org_type values kept as const strings, so they can be compared directly with
        /// the deserialized org_type field.
        /// </summary>
        public class OrganizationType
        {
            public const string NORMAL="NORMAL";
            public const string INDEPENDENT= "INDEPENDENT";
            public const string COMMON= "COMMON";
        }
        /// <summary>
        /// Field names match the JSON keys one to one.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("org_id")]
        public string org_id;
        [Newtonsoft.Json.JsonProperty("org_type")]
        public string org_type;
        [Newtonsoft.Json.JsonProperty("org_name")]
        public string org_name;
    }
    /// <summary>
    /// School entry with the keys used as field names.
    /// </summary>
    public class SchoolItem
    {
        [Newtonsoft.Json.JsonProperty("school_id")]
        public string school_id;
        [Newtonsoft.Json.JsonProperty("school_name")]
        public string school_name;
    }
    /// <summary>
    /// Same keys as EduCategoryInfo, exposed under their raw names.
    /// </summary>
    public class SchoolLibraryCategoriesItem
    {
        [Newtonsoft.Json.JsonProperty("target_code_path")]
        public string target_code_path;
        [Newtonsoft.Json.JsonProperty("target_name")]
        public string target_name;
    }
    /// <summary>
    /// Body carrying only target_catalog_id; it has the same key as PersonalResMoveRequest.
    /// </summary>
    [Serializable]
    public class TargetCatalogBody
    {
       
        [Newtonsoft.Json.JsonProperty("target_catalog_id")]
        public string targetCatalogId;
    }
    /// <summary>
    /// 主题包
    /// </summary>
    public class ThemePackBean
    {
        /// <summary>
        /// Creation body for a theme pack; only the name is sent.
        /// </summary>
        public class ThemePackCreateRequest
        {
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
        }
        public class ThemePackNodeInfo
        {
            /// <summary>
            /// theme_package_id is read into themePackNodeId.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("theme_package_id")]
            public string themePackNodeId;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            /// <summary>
            /// sticky defaults to false when missing from the JSON.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("sticky")]
            public bool stick = false;
        }

        /// <summary>
        /// be_stickied carries the pinned state to set.
        /// </summary>
        public class ThemePackStickRequest
        {
            [Newtonsoft.Json.JsonProperty("be_stickied")]
            public bool isStick;
        }

        /// <summary>
        /// The id list starts empty, so a request with no ids added serializes resource_ids as an
        /// empty array instead of null.
        /// </summary>
        public class ThemePackAddResRequest
        {
            [Newtonsoft.Json.JsonProperty("theme_package_id")]
            public string themePackNodeId;
            [Newtonsoft.Json.JsonProperty("resource_ids")]
            public List<string> resIds = new List<string>();
        }

        /// <summary>
        /// Sends one resource together with the theme packs it goes into.
        /// </summary>
        public class ThemePackCollectResRequest
        {
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("theme_package_ids")]
            public List<string> themePackIds = new List<string>();
        }

        /// <summary>
        /// Theme pack content entry; title is read into name.
        /// </summary>
        public class ThemePackResListResponse
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
            [Newtonsoft.Json.JsonProperty("create_time")]
            public string createTime;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
        }

        /// <summary>
        /// be_empty is sent as isEmpty along with one resource and the affected theme pack ids.
        /// </summary>
        public class ThemePackChangeIconRequest
        {
            [Newtonsoft.Json.JsonProperty("be_empty")]
            public bool isEmpty;
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("theme_package_ids")]
            public List<string> themePackIds = new List<string>();
        }

        /// <summary>
        /// Asks about several resources at once through resource_ids.
        /// </summary>
        public class ThemePackCheckResRequest
        {
            [Newtonsoft.Json.JsonProperty("resource_ids")]
            public List<string> resIds = new List<string>();
        }

        /// <summary>
        /// One answer per resource: have_been_added is read into isAdded.
        /// </summary>
        public class ThemePackCheckResResponse
        {
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("have_been_added")]
            public bool isAdded;
        }


    }

    /// <summary>
    /// file_download_url is read into downloadId and create_time into time.
    /// </summary>
    public class UpdateLogLawItem
    {
        [Newtonsoft.Json.JsonProperty("name")]
        public string name;
        [Newtonsoft.Json.JsonProperty("file_download_url")]
        public string downloadId;
        [Newtonsoft.Json.JsonProperty("create_time")]
        public string time;
    }
    /// <summary>
    /// Upload info that adds cover_dist_path and version to the fields of PersonalResUploadInfo.
    /// </summary>
    [Serializable]
    public class UpLoadInfoItem
    {
        [Newtonsoft.Json.JsonProperty("resource_id")]
        public string resourceId;
        [Newtonsoft.Json.JsonProperty("session_id")]
        public string sessionId;
        [Newtonsoft.Json.JsonProperty("dist_path")]
        public string distPath;
        [Newtonsoft.Json.JsonProperty("cover_dist_path")]
        public string coverDistPath;
        [Newtonsoft.Json.JsonProperty("version")]
        public string version;
        [Newtonsoft.Json.JsonProperty("upload_host")]
        public string upLoadUrl;
    }


    /// <summary>
    /// Single url wrapper marked Serializable.
    /// </summary>
    [Serializable]
    public class UrlResponseItem
    {
        [Newtonsoft.Json.JsonProperty("url")]
        public string url;
    }

    /// <summary>
    /// 错误信息体
    /// </summary>
    [Serializable]
    public class ErrorMsgInfo : Exception
    {
        /// <summary>
        /// Code and url describe the failed call; responseErrorMsgInfo holds the parsed server
        /// error body.
        /// </summary>
        public string code;
        public string url;
        /// <summary>
        /// This public field is separate from the inherited Exception.Message property; setting one
        /// does not change the other.
        /// </summary>
        public string message;
        public ResponseErrorMsgInfo responseErrorMsgInfo;
    }

    /// <summary>
    /// CDS RESPONSE ERROR INFO
    /// </summary>
    [Serializable]
    public class ResponseErrorMsgInfo
    {
        /// <summary>
        /// Resource-not-found codes checked by IsResourceNotFound.
        /// </summary>
        private const string LANBETEC_RESOURCE_NOT_EXIST = "LANBETEC/RESOURCE_NOT_FOUND";
        private const string LC_RESOURCE_NOT_EXIST = "LC/RESOURCE_NOT_FOUND";

        /// <summary>
        /// LOBBY 本地错误信息码
        /// </summary>
        private const string LOBBY_ALREADY_SET_SCORE = "LANNEREX_LOBBY/ALLREADY_SET_SCORE";
        private const string LOBBY_INVALID_ARGUMENT = "LANNEREX_LOBBY/INVALID_ARGUMENT";
        private const string LOBBY_RESID_NOT_EXIST = "LANNEREX_LOBBY/PRODUCTID_NOT_EXIST";
        private const string LOBBY_ERROR = "LANNEREX_LOBBY/ERROR";
        private const string LOBBY_REQUEST_ERROR = "ACTION/REQUEST_ERROR";

        /// <summary>
        /// Fields match the keys of the server error body by name.
        /// </summary>
        public string code;
        public string detail;
        public string host_id;
        public string message;
        public string request_id;
        public string server_time;

        /// <summary>
        /// Returns true only for an exact, case-sensitive match with one of the two not-found
        /// codes; a null or other code gives false.
        /// </summary>
        public bool IsResourceNotFound()
        {
            return code == LANBETEC_RESOURCE_NOT_EXIST || code == LC_RESOURCE_NOT_EXIST;
        }
    }


    /// <summary>
    /// 分类组件
    /// </summary>
    public class ResClassifyComponent
    {
        /// <summary>
        /// Set only when an Init overload creates the object itself; GetServerObj returns this
        /// field.
        /// </summary>
        private GameObject ServerObj;

        public ResClassifyComponent(){}

        /// <summary>
        /// Shared instance; since the constructor is public, other instances can still be made,
        /// each with its own flags and cache.
        /// </summary>
        public  static readonly ResClassifyComponent Instance = new ResClassifyComponent();


        /// <summary>
        /// Guards InitSql so the database and cache setup run once per instance.
        /// </summary>
        public bool isSqlInit;
        /// <summary>
        /// Set true after dimensions load and false after a failed load; the Init overloads return
        /// early while it is true and the object already exists.
        /// </summary>
        public bool isResClassifyInit = false;
        /// <summary>
        /// Last loaded tag list; filled only by the project-id path and handed back by the
        /// ComponentInitFinishedInfo shortcut.
        /// </summary>
        private List<FrontCategoryTagItem> lists;


        /// <summary>
        /// 分类组件初始化
        /// </summary>
        /// <param name="finished"> true 初始化完成 / false 初始化失败 </param>
        public void Init(ComponentInitFinished finished, bool isInit = false)
        {
            // Passing isInit as true skips reloading the configuration.
            if (!isInit)
            {
                ResClassifyConfig.Instance.ReadData();
            }
            // Looked up by name, so a ServerObj made by another instance or earlier call is reused
            // and the components are not added twice.
            GameObject obj =  GameObject.Find("ServerObj");
            if (obj == null)
            {
                ServerObj = new GameObject("ServerObj");
                // Kept across scene loads so the attached services outlive the scene that called
                // Init.
                GameObject.DontDestroyOnLoad(ServerObj);
                ServerObj.AddComponent<FrontCategoryApiService>();
                ServerObj.AddComponent<GameLobbyApiService>();
                ServerObj.AddComponent<CollectApiService>();
            }
            else
            {
                // Early return only applies when the object already existed; a fresh object always
                // triggers a dimension load.
                if (isResClassifyInit)
                {
                    finished(true);
                    return;
                }
            }
            // Because a call with only a callback binds to the one-parameter overload, this
            // version runs only when isInit is passed explicitly.
            GetDimensonsId(finished);
        }
        /// <summary>
        /// 分类组件初始化
        /// </summary>
        public void Init( bool isInit = false)
        {
            // This overload ensures the object exists with its service components. It loads no
            // dimensions.
            if (!isInit)
            {
                ResClassifyConfig.Instance.ReadData();
            }
            GameObject obj = GameObject.Find("ServerObj");
            if (obj == null)
            {
                ServerObj = new GameObject("ServerObj");
                GameObject.DontDestroyOnLoad(ServerObj);
                ServerObj.AddComponent<FrontCategoryApiService>();
                ServerObj.AddComponent<GameLobbyApiService>();
                ServerObj.AddComponent<CollectApiService>();
            }
            else
            {
                // An existing object is only logged; no flags change.
                Debug.Log("Init repetition!!");
            }
        }
        /// <summary>
        /// 这里同步分类项词典配置 需要保证 同意项目环境才使用这个
        /// </summary>
        /// <param name="finished"></param>
        public void Init(ComponentInitFinished finished)
        {
           
            // Always rereads the configuration, unlike the overload with isInit.
            ResClassifyConfig.Instance.ReadData();
            GameObject obj = GameObject.Find("ServerObj");
            if (obj == null)
            {
                ServerObj = new GameObject("ServerObj");
                GameObject.DontDestroyOnLoad(ServerObj);
                ServerObj.AddComponent<FrontCategoryApiService>();
                ServerObj.AddComponent<GameLobbyApiService>();
                ServerObj.AddComponent<CollectApiService>();
            }
            else
            {
                // With an existing object, offline mode or an earlier successful load reports
                // success without contacting the server.
                if (isResClassifyInit|| ResInfoConfig.Instance.IsOffLineMode())
                {
                    finished(true);
                    return;
                }
            }
            // Also covers a freshly created object: offline mode reports success and skips the
            // dimension load.
            if (ResInfoConfig.Instance.IsOffLineMode())
            {
                finished(true);
            }
            else
                GetDimensonsId(finished);
        }


        /// <summary>
        /// Variant whose callback also receives the tag list; it attaches FrontCategoryApiService
        /// and CollectApiService but not GameLobbyApiService.
        /// </summary>
        public void Init(ComponentInitFinishedInfo finished) 
        {
            ResClassifyConfig.Instance.ReadData();
            GameObject obj = GameObject.Find("ServerObj");
            if (obj == null)
            {
                ServerObj = new GameObject("ServerObj");
                GameObject.DontDestroyOnLoad(ServerObj);
                ServerObj.AddComponent<FrontCategoryApiService>();
                ServerObj.AddComponent<CollectApiService>();
            }
            else
            {
                // The shortcut hands back the cached lists from the last project-id load.
                if (isResClassifyInit)
                {
                    finished(true,lists);
                    return;
                }
            }
            // In offline mode lists may still be null if no load has happened before.
            if (ResInfoConfig.Instance.IsOffLineMode())
            {
                finished(true,lists);
            }
            else
                GetDimensonsId(finished);

        }

        /// <summary>
        /// 获取项目维度
        /// </summary>
        /// <param name="finished"></param>
        private void GetDimensonsId(ComponentInitFinished finished)
        {
            // An area takes priority over a project id; with neither set, no request is made and
            // finished is not called.
            if (!string.IsNullOrEmpty(ResInfoConfig.Instance.GetArea()))
            {
                // This area path subscribes without ObserveOnMainThread and does not fill lists.
                ResClassifyMgr.Instance.GetTagDimensionByArea().BindLifecycle()
                .Subscribe(info =>
                {
                    if (info != null)
                    {
                        var list = info;
                        if (list != null)
                        {
                            // SetCurrentTag receives the loaded dimensions before the flag is set
                            // and success is reported.
                            ResInfoConfig.Instance.SetCurrentTag(list);
                        }
                        isResClassifyInit = true;
                        finished(true);
                    }
                }, (error) =>
                {
                    // The error is handled as an ErrorMsgInfo; code and message from its response
                    // body are logged and failure is reported.
                    ErrorMsgInfo info = (ErrorMsgInfo)error;
                    Debug.LogError(info.responseErrorMsgInfo.code);
                    Debug.LogError(info.responseErrorMsgInfo.message);
                    isResClassifyInit = false;
                    finished(false);
                });
            }
            else if (!string.IsNullOrEmpty(ResInfoConfig.Instance.GetProjectId()))
            {
                // ObserveOnMainThread moves the callback onto Unity's main thread before state is
                // changed and finished runs.
                ISingleton<ResClassifyData>.Instance.GetTagDimensionByProjectId().BindLifecycle()
                    .ObserveOnMainThread()
                    .Subscribe(info =>
                    {
                        if (info != null)
                        {
                            var list = info;
                            if (list != null)
                            {
                                // Only this path caches the list for the ComponentInitFinishedInfo
                                // shortcut.
                                lists = list;
                                ResInfoConfig.Instance.SetCurrentTag(list);
                            }
                            isResClassifyInit = true;
                            finished(true);
                        }
                    }, (error) =>
                    {
                        ErrorMsgInfo info = (ErrorMsgInfo)error;
                        Debug.LogError(info.responseErrorMsgInfo.code);
                        Debug.LogError(info.responseErrorMsgInfo.message);
                        isResClassifyInit = false;
                        finished(false);
                    });
            }
        }


        /// <summary>
        /// Project-id-only loader for the list-returning callback; unlike the other loader, every
        /// outcome calls finished.
        /// </summary>
        private void GetDimensonsId(ComponentInitFinishedInfo finished)
        {
            // Writes the project id to the error log on every call.
            Debug.LogError(ResInfoConfig.Instance.GetProjectId());
            if (!string.IsNullOrEmpty(ResInfoConfig.Instance.GetProjectId()))
            {
                ISingleton<ResClassifyData>.Instance.GetTagDimensionByProjectId().BindLifecycle()
                    .ObserveOnMainThread()
                    .Subscribe(info =>
                    {
                        if (info != null)
                        {
                            var list = info;
                            if (list != null)
                            {
                                lists = list;
                                ResInfoConfig.Instance.SetCurrentTag(list);
                            }
                            isResClassifyInit = true;
                            // The loaded list goes to the caller directly and is also cached in
                            // lists, so a later shortcut call returns the same list.
                            finished(true,list);

                        }
                        else
                        {
                            // A null result counts as failure and leaves isResClassifyInit
                            // unchanged.
                            finished(false,null);
                        }
                    }, (error) =>
                    {
                        ErrorMsgInfo info = (ErrorMsgInfo)error;
                        Debug.LogError(info.responseErrorMsgInfo.code);
                        Debug.LogError(info.responseErrorMsgInfo.message);
                        isResClassifyInit = false;
                        finished(false,null);
                    });
            }
            else
            {
                // With no project id, failure is reported at once and no request is made.
                finished(false,null);
            }
        }


        /// <summary>
        /// 初始化sql
        /// </summary>
        private void InitSql()
        {
            // Runs lazily from ResClassifyCacheClear rather than from any Init overload.
            if (!isSqlInit)
            {
                // The database lives under StreamingAssets/ResClassify/, which is created if
                // missing.
                string dataPath = Application.streamingAssetsPath+"/ResClassify/" ;
                if (string.IsNullOrEmpty(dataPath))
                {
                    ArgumentNullException ex = new ArgumentNullException("DataPath is Empty");
                    throw ex;
                }
                if (!System.IO.Directory.Exists(dataPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(dataPath);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // The SQLite store is opened before the cache manager initializes.
                SqliteClient.SqlServer.Instance.Init(dataPath, "ResClassify");
                ResCache.FrontCategoryCacheMgr.Instance.Init();
                // The flag is set only after both setups return, so an exception leaves it false
                // and a later call retries.
                isSqlInit = true;
            }
        }

        /// <summary>
        /// Makes sure the database is open before clearing the front category cache.
        /// </summary>
        public void ResClassifyCacheClear()
        {
            InitSql();
            ResCache.FrontCategoryCacheMgr.Instance.Clear();
        }

        /// <summary>
        /// 获取挂载节点
        /// </summary>
        /// <returns></returns>
        public GameObject GetServerObj()
        {
            // Returns null and logs an error when this instance did not create ServerObj, even if
            // a ServerObj made elsewhere exists in the scene.
            if (ServerObj != null)
            {
                return ServerObj;
            }
            else
            {
                Debug.LogError("!!!!!ServerObj ======= null !!!!");
                return null;
            }
        }



        /// <summary>
        /// Callback for Init overloads that report only success or failure.
        /// </summary>
        public delegate void ComponentInitFinished(bool isSuccessed);
        /// <summary>
        /// Callback that also receives the loaded tag list; the list is null on failure.
        /// </summary>
        public delegate void ComponentInitFinishedInfo(bool isSuccessed,List<FrontCategoryTagItem> tagLists);

    }
}
