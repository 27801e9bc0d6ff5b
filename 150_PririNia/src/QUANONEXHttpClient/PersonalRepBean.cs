/*
 * Groups the request and response shapes for a personal resource repository under one outer class,
 * and each shape is mapped to JSON through Newtonsoft's JsonProperty. Several C# field names
 * differ from their JSON keys, for example nodeId for catalog_id and upLoadUrl for upload_host.
 * Because of this, searches for a field should use the JSON key. The session_id and resource_id
 * keys returned in PersonalResUploadInfo reappear in the create and collect requests.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PririNia.QUANONEXHttpClient
{
    /// <summary>
    /// The outer class has no members of its own and only scopes the nested types, which are
    /// referred to as PersonalRepBean.X.
    /// </summary>
    public class PersonalRepBean
    {
        public class PersonalRepCreateRequest
        {
            [JsonProperty("name")]
            public string name;
        }

        public class PersonalRepNodeInfo
        {
            /// <summary>
            /// catalog_id maps to nodeId here, while PersonalResMoveRequest and
            /// PersonalResCollectRequest carry a catalog id under target_catalog_id and catalog_id.
            /// </summary>
            [JsonProperty("catalog_id")]
            public string nodeId;
            [JsonProperty("name")]
            public string name;
        }

        public class PersonalResUploadInfo
        {
            [JsonProperty("resource_id")]
            public string resId;

            [JsonProperty("session_id")]
            public string sessionId;

            [JsonProperty("dist_path")]
            public string distPath;

            /// <summary>
            /// upload_host lands in upLoadUrl and dist_path in distPath, both stored as the strings
            /// received.
            /// </summary>
            [JsonProperty("upload_host")]
            public string upLoadUrl;
        }

        public class PersonalResCreateRequest
        {
            [JsonProperty("title")]
            public string title;

            [JsonProperty("session_id")]
            public string sessionId;

            [JsonProperty("resource_id")]
            public string resId;

            [JsonProperty("resource_dentry_id")]
            public string resDentryId;

            [JsonProperty("format_type")]
            public string formatType;
        }

        public class PersonalResCreateResponse
        {
            /// <summary>
            /// The response's id key becomes resId, matching the field name the requests use for
            /// resource_id.
            /// </summary>
            [JsonProperty("id")]
            public string resId;

            [JsonProperty("name")]
            public string name;

            [JsonProperty("format_type")]
            public string formatType;

            [JsonProperty("program_type")]
            public string programType;

            [JsonProperty("description")]
            public string description;

            [JsonProperty("update_time")]
            public string updateTime;

            [JsonProperty("create_time")]
            public string createTime;

            [JsonProperty("user_id")]
            public string userId;
        }

        public class PersonalResListResponse
        {
            [JsonProperty("id")]
            public string resId;

            [JsonProperty("name")]
            public string name;

            [JsonProperty("cover")]
            public string cover;

            [JsonProperty("format_type")]
            public string formatType;

            [JsonProperty("program_type")]
            public string programType;

            [JsonProperty("description")]
            public string description;

            /// <summary>
            /// Both times are DateTime here, whereas PersonalResCreateResponse keeps them as
            /// strings. Newtonsoft must parse these, so a value it cannot read as a date makes
            /// deserialization fail.
            /// </summary>
            [JsonProperty("update_time")]
            public DateTime updateTime;

            [JsonProperty("create_time")]
            public DateTime createTime;

            [JsonProperty("user_id")]
            public string userId;

            [JsonProperty("tags")]
            public List<string> tags;

            [JsonProperty("creator_name")]
            public string creatorName;

            [JsonProperty("publish_status")]
            public string publishStatus;

            /// <summary>
            /// Defaults to true, so a response without allow_share is treated as shareable, and
            /// only an explicit false clears it.
            /// </summary>
            [JsonProperty("allow_share")]
            public bool allowShare = true;
        }

        public class PersonalResRenameRequest
        {
            [JsonProperty("title")]
            public string title;
        }

        public class PersonalResUpdateInfoRequest
        {
            [JsonProperty("title")]
            public string title;

            [JsonProperty("description")]
            public string description;

            /// <summary>
            /// custom_tags is one string, not a list like the tags field on
            /// PersonalResListResponse.
            /// </summary>
            [JsonProperty("custom_tags")]
            public string custom_tags;
        }

        public class PersonalResUrlResponse
        {
            [JsonProperty("url")]
            public string url;
        }

        public class PersonalResMoveRequest
        {
            [JsonProperty("target_catalog_id")]
            public string nodeId;
        }

        public class PersonalResApplyResRequest
        {
            /// <summary>
            /// The JSON key is title, but the field is named name.
            /// </summary>
            [JsonProperty("title")]
            public string name;
            [JsonProperty("description")]
            public string description;
            [JsonProperty("tag_id")]
            public string tagId;
            [JsonProperty("custom_tags")]
            public string customTags;
        }

        public class PersonalResApplyResResponse
        {
            [JsonProperty("id")]
            public string publishResId;
        }

        public class PersonalResCollectResponse
        {
            [JsonProperty("new_resource_id")]
            public string collectResId;
        }

        /// <summary>
        /// Combines the source resource to copy from with the upload session fields (session,
        /// resource and dentry ids), the target catalog, a title and a format type.
        /// </summary>
        public class PersonalResCollectRequest
        {
            [JsonProperty("source_resource_id")]
            public string sourceResId;

            [JsonProperty("catalog_id")]
            public string catalogId;

            [JsonProperty("session_id")]
            public string sessionId;

            [JsonProperty("resource_id")]
            public string resId;

            [JsonProperty("resource_dentry_id")]
            public string resDentryId;

            [JsonProperty("title")]
            public string title;

            [JsonProperty("format_type")]
            public string formatType;
        }
    }
}
