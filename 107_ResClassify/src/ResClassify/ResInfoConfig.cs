/*
 * Holds the client's runtime settings (hosts, area, language, platform, project and tenant ids,
 * and the offline flag) together with the current list of category tags. The settings are static
 * fields, so the getters and setters all read and write one shared copy whichever object they are
 * called on. ResClassifyConfig fills most of these settings from the config file, and the adapters
 * read the server host from here when they set their base URL.
 */
using System.Collections.Generic;
using ResClassify;
using UnityEngine;

namespace ResClassify
{
    public class ResInfoConfig
    {
        public static readonly ResInfoConfig Instance = new ResInfoConfig();

        /// <summary>
        /// Defaults that hold until a setter runs: language zh-CN, platform WINDOWS, and empty
        /// hosts and ids. tenantId starts as null.
        /// </summary>
        public static string Language = "zh-CN";
        public static string ServerHost = "";
        public static string Area = "";
        public static bool isOpenFiddler = false;
        public static string LocalHost = string.Empty;
        public static string CsHost = string.Empty;
        public static string LobbyHost = string.Empty;
        public static string platform = "WINDOWS";
        public static string ProjectId = string.Empty;
        public static string tenantId;
        public static bool isOfflineMode;

        //资源分类 CategoryType
        public const string CATEGORY_RESOURCE_STORE = "RESOURCE_STORE"; //RESOURCE_STORE,//资源商城
        public const string CATEGORY_ONLINE_OPUS = "ONLINE_OPUS"; //ONLINE_OPUS,//线上作品
        public const string CATEGORY_CREATE_BASE = "CREATE_BASE";//CREATE_BASE,//创建基地
        public const string CATEGORY_CREATE_BASE_OPUS = "CREATE_BASE_OPUS"; //CREATE_BASE_OPUS,//基地内作品
        public const string CATEGORY_SYSTEM_STORE = "SYSTEM_STORE"; //SYSTEM_STORE,//系统商城


        /// <summary>
        /// Unlike the settings, the tag list is an instance field, so only the object it was set on
        /// sees it.
        /// </summary>
        public List<FrontCategoryTagItem> curTagItems = new List<FrontCategoryTagItem>(); //当前的标签维度库

        public void SetCurrentTag(List<FrontCategoryTagItem> tagItems)
        {
            // A null list is ignored and the previous tags are kept, so this method never makes
            // the field null.
            if(tagItems != null)
                curTagItems = tagItems;
        }

        public string GetCurrentTagByKey(string businessKey)
        {
            string tagId = string.Empty;
            // The loop does not stop at the first match, so when business keys repeat, the last
            // matching tagId wins. For example, with keys A→1, B→2 and A→3, a lookup of A returns
            // 3.
            for (int i = 0; i < curTagItems.Count; i++)
            {
                if(businessKey == curTagItems[i].businessKey)
                {
                    tagId = curTagItems[i].tagId;
                }
            }

            // If there is no match, or the match has an empty tagId, an error is logged and an
            // empty string is returned.
            if(string.IsNullOrEmpty(tagId))
            {
                Debug.LogError("无法根据维度 key = " + businessKey + " 找到相对应的 维度ID");
            }
            return tagId;
        }

        public string GetArea()
        {
            return Area;
        }

        public string GetLanguage()
        {
            return Language;
        }

        public string GetPlatform()
        {
            return platform;
        }

        public string GetServerHost()
        {
            return ServerHost;
        }

        public string GetLobbyHost()
        {
            return LobbyHost;
        }

        public string GetProjectId()
        {
            return ProjectId;
        }

        public string GetTenantId()
        {
            return tenantId;
        }

        public bool IsOffLineMode()
        {
            return isOfflineMode;
        }

        public void SetArea(string area)
        {
            Area = area;
        }

        public void SetProjectId(string id)
        {
            ProjectId = id;
        }

        public void SetLanguage(string language)
        {
            Language = language;
        }

        public void SetPlatform(string plat)
        {
            platform = plat;
        }

        public void SetServerHost(string host)
        {
            ServerHost = host;
        }
        /// <summary>
        /// Stores the local host and turns the flag on. Nothing in this class turns it back off.
        /// </summary>
        public void OpenFiddler(string host)
        {
            isOpenFiddler = true;
            LocalHost = host;
        }

        public void SetCsHost(string host)
        {
            CsHost = host;
        }

        public void SetLobbyHost(string host)
        {
            LobbyHost = host;
        }

        public void SetTenantId(string id)
        {
            tenantId = id;
        }

        public void SetOfflineMode(bool mode)
        {
            isOfflineMode = mode;
        }

        public string GetCsHost()
        {
            return CsHost;
        }
    }
}
