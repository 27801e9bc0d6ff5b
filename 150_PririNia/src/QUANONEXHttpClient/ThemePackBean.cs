/*
 * Groups the JSON bodies exchanged for theme package operations as nested classes made of public
 * fields, each tied to its snake_case key by a JsonProperty attribute. Because the key comes from
 * the attribute, a C# field can be renamed without changing the JSON, while editing the attribute
 * string changes the wire format. Several names differ from their keys, such as stick for
 * "sticky", isStick for "be_stickied", name for "title" in the resource list response, and
 * themePackNodeId for "theme_package_id". List fields start as empty lists, so a new request
 * serializes [] instead of null and callers can Add ids without creating the list first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient
{
    /// <summary>
    /// The outer class declares no members of its own and only scopes the nested types, which are
    /// referred to as ThemePackBean.ThemePackNodeInfo and so on. ThemePackCollectResRequest and
    /// ThemePackChangeIconRequest pair one resource_id with a list of package ids, while
    /// ThemePackAddResRequest pairs one package id with a list of resource ids. Bool fields default
    /// to false, so an untouched ThemePackStickRequest or ThemePackChangeIconRequest sends
    /// be_stickied or be_empty as false. A ThemePackCheckResResponse whose JSON lacks
    /// have_been_added reads as not added. The time fields of ThemePackResListResponse stay
    /// strings, so any date parsing is up to the caller.
    /// </summary>
    public  class ThemePackBean
    {
        /// <summary>
        /// 专题包基础信息，新建，重命名专题包节点信息对象
        /// </summary>
        public class ThemePackCreateRequest
        {
            /// <summary>
            /// 专题包名称
            /// </summary>
            [JsonProperty("name")]
            public string name;
        }

        /// <summary>
        /// 专题包节点信息
        /// </summary>
        public class ThemePackNodeInfo
        {
            /// <summary>
            /// 专题包id
            /// </summary>
            [JsonProperty("theme_package_id")]
            public string themePackNodeId;
            
            /// <summary>
            /// 专题包名称
            /// </summary>
            [JsonProperty("name")]
            public string name;
            /// <summary>
            /// 置顶状态
            /// </summary>
            [JsonProperty("sticky")]
            public bool stick;
            /// <summary>
            /// 主题包封面
            /// </summary>
            [JsonProperty("cover")]
            public string cover;
        }
        
        /// <summary>
        /// 专题包置顶请求体
        /// </summary>
        public class ThemePackStickRequest
        {
            /// <summary>
            /// 置顶状态
            /// </summary>
            [JsonProperty("be_stickied")]
            public bool isStick;
        }
        
        /// <summary>
        /// 专题包添加资源请求体
        /// </summary>
        public class ThemePackAddResRequest
        {
            /// <summary>
            /// 专题包节点Id
            /// </summary>
            [JsonProperty("theme_package_id")]
            public string themePackNodeId;
            /// <summary>
            /// 资源Id集合
            /// </summary>
            [JsonProperty("resource_ids")]
            public List<string> resIds=new List<string>();
        }
        
        /// <summary>
        /// 资源收藏请求体
        /// </summary>
        public class ThemePackCollectResRequest
        {
            /// <summary>
            /// 资源Id
            /// </summary>
            [JsonProperty("resource_id")]
            public string resId;
            /// <summary>
            /// 专题包Id
            /// </summary>
            [JsonProperty("theme_package_ids")]
            public List<string> themePackIds=new List<string>();
        }
        
        /// <summary>
        /// 专题包资源请求响应体
        /// </summary>
        public class ThemePackResListResponse
        {
            /// <summary>
            /// 资源Id
            /// </summary>
            [JsonProperty("id")]
            public string resId;
            /// <summary>
            /// 名称
            /// </summary>
            [JsonProperty("title")]
            public string name;
            /// <summary>
            /// 封面
            /// </summary>
            [JsonProperty("cover")]
            public string cover;
            /// <summary>
            /// 修改时间
            /// </summary>
            [JsonProperty("update_time")]
            public string updateTime;
            /// <summary>
            /// 创建时间
            /// </summary>
            [JsonProperty("create_time")]
            public string createTime;
            /// <summary>
            /// 格式类型
            /// </summary>
            [JsonProperty("format_type")]
            public string formatType;
            /// <summary>
            /// 节目类型
            /// </summary>
            [JsonProperty("program_type")]
            public string programType;
            /// <summary>
            /// 描述
            /// </summary>
            [JsonProperty("description")]
            public string description;
        }
        
        /// <summary>
        /// 专题包更换图标请求体
        /// </summary>
        public class ThemePackChangeIconRequest
        {
            /// <summary>
            /// 是否清空为空
            /// </summary>
            [JsonProperty("be_empty")]
            public bool isEmpty;
            /// <summary>
            /// 资源Id
            /// </summary>
            [JsonProperty("resource_id")]
            public string resId;
            /// <summary>
            /// 专题包Id
            /// </summary>
            [JsonProperty("theme_package_ids")]
            public List<string> themePackIds=new List<string>();
        }
        
        /// <summary>
        /// 专题包检查资源请求体
        /// </summary>
        public class ThemePackCheckResRequest
        {
            /// <summary>
            /// 资源Id
            /// </summary>
            [JsonProperty("resource_ids")]
            public List<string> resIds =new List<string>();
        }
        
        /// <summary>
        /// 专题包检查资源是否添加的响应体
        /// </summary>
        public class ThemePackCheckResResponse
        {
            /// <summary>
            /// 资源Id
            /// </summary>
            [JsonProperty("resource_id")]
            public string resId;
            /// <summary>
            /// 是否添加
            /// </summary>
            [JsonProperty("have_been_added")]
            public bool isAdded;
        }
    }
}
