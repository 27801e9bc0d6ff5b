/*
 * Holds the client's runtime settings in static fields, together with fixed string constants for
 * categories, system-store ids, locales, areas, image sizes, asset sources and platforms. The
 * settings are the language and area codes, the service hosts, a map-editor flag and a proxy host.
 * Init translates a language display name and an AreaType name into short codes and stores the
 * hosts, and the Get methods read the static fields back. Because the fields are static, every
 * instance sees the same values, and reads before Init return "" (or null for fidderHost). Only
 * curTagItems belongs to an instance; SetCurrentTag fills it and GetCurrentTagByKey searches it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using PririNia.QUANONEXHttpClient.Catagory;

namespace PririNia.QUANONEXHttpClient
{
    public class ResInfoConfig
    {
        /// <summary>
        /// Shared instance. It only matters for curTagItems, since every other setting here is
        /// static.
        /// </summary>
        public static readonly ResInfoConfig Instance = new ResInfoConfig();
        //项目枚举

        public static bool IsShowMapEditor = false;

        /// <summary>
        /// These stay empty until an Init overload runs. They are public static fields, so any code
        /// can also overwrite them directly.
        /// </summary>
        public static string Area = "";
        public static string Language = "";
        public static string ServerHost = "";
        public static string QuanonexHost = "";
        public static string CsDownloadHost = "";
        public static string CsUploadHost = "";
        public static string CommonCsHost = "";
        public static string UcHost = "";
        /// <summary>
        /// fidderHost has no initializer and neither Init overload sets it, so GetFidderHost
        /// returns null until it is assigned directly. isOpenFidder is not read in this class.
        /// </summary>
        public static string fidderHost;
        public static bool isOpenFidder = false;

        public const string PROJECT_VR_LIFT = "VR_LIFT";

        public const string CATEGORY_RESOURCE_STORE = "RESOURCE_STORE";
        public const string CATEGORY_ONLINE_OPUS = "ONLINE_OPUS";
        public const string CATEGORY_CREATE_BASE = "CREATE_BASE";
        public const string CATEGORY_CREATE_BASE_OPUS = "CREATE_BASE_OPUS";
        public const string CATEGORY_SYSTEM_STORE = "SYSTEM_STORE";
        public const string CATEGORY_SYSTEM_ZY = "RESOURCE_STORE_ZY";

        /// <summary>
        /// Opaque ids kept as exact text in two formats, SS-prefixed codes and GUID-style strings.
        /// This class never parses or compares them.
        /// </summary>
        public const string SYSTEM_STORE_QUESTION = "SS-ACTION-001001";
        public const string SYSTEM_STORE_QUESTIONExtend = "fe7adee9-0676-4006-8981-4bdcf4247096";
        public const string SYSTEM_STORE_DEVICERESOURCE = "SS-ACTION-002";
        public const string SYSTEM_STORE_SAYWORDS = "SS-ACTION-003";
        public const string SYSTEM_STORE_CAMERATEXT = "SS-ACTION-004";
        public const string SYSTEM_STORE_GAZEATOBJ = "SS-ACTION-005";

        public const string SYSTEM_STORE_ARROWGUIDE = "SS-EFFECT-001";
        public const string SYSTEM_STORE_PLAYEFFECT = "SS-EFFECT-002";
        public const string SYSTEM_STORE_CAMERAEFFECT = "SS-EFFECT-003";
        public const string SYSTEM_STORE_CHANGESKYWEATHER = "SS-EFFECT-004";
        public const string SYSTEM_STORE_CHANGEMATERIAL = "SS-EFFECT-005";
        public const string SYSTEM_STORE_CHANGESKYBOX = "SS-EFFECT-006";
        public const string SYSTEM_STORE_SURROUNDSHOOT = "SS-SHOOT-001";
        public const string SYSTEM_STORE_FOLLOWOBJSHOOT = "SS-SHOOT-002";

        public const string SYSTEM_STORE_FONT = "SS-FONT-001";
        public const string SYSTEM_STORE_3DFONT = "SS-FONT-002";

        public const string SYSTEM_STORE_RENDER = "SS-RENDER-001";

        public const string SYSTEM_STORE_AUDIO = "SS-QUANONEX-MEDIA-AUDIO";
        public const string SYSTEM_STORE_VIDEO = "SS-QUANONEX-MEDIA-VIDEO";
        public const string SYSTEM_STORE_IMAGE = "SS-QUANONEX-MEDIA-IMAGE";

        public const string SYSTEM_STORE_LYRIC = "SS-LYRIC-001";

        public const string SYSTEM_STORE_HANDATTACH = "0895bbc0-2c6c-4af4-a06a-67ffd3b5dd5e";

        public const string SYSTEM_VIDEO_BORDER = "SS-BORDER-001";

        public const string SYSTEM_STORE_SKELETALMODEL = "SS-ACTION-006001";
        public const string SYSTEM_STORE_MODEL = "SS-ACTION-006003";
        public const string SYSTEM_STORE_AVATAR = "SS-ACTION-006002";
        public const string SYSTEM_STORE_CHANGEBACKGROUND = "SS-EFFECT-007";

        public const string SYSTEM_STORE_EFFECTASSET = "51ce1eeb-d699-48ae-a5da-5f5fa4d5b94e";

        //区域枚举

        public const string LANGUAGE_CHINESE = "zh-CN";
        public const string LANGUAGE_ENGLISH = "en-US";
        public const string LANGUAGE_JAPANESE = "ja-JP";
        public const string LANGUAGE_HONGKONG = "zh-HK";

        public const string AREA_CHINESE = "CN";
        public const string AREA_ENGLISH = "US";
        public const string AREA_HONGKONG = "HK";

        //图片路径

        public const string IMAGE_SIZE_FORMAT = "?size=";

        /// <summary>
        /// Query-string suffixes with the leading "?" included. Each equals IMAGE_SIZE_FORMAT
        /// followed by the number, so "?size=" + 240 gives IMAGE_SIZE_240, which
        /// PreviewItem.png_240 appends to a URL.
        /// </summary>
        public const string IMAGE_SIZE_80 = "?size=80";
        public const string IMAGE_SIZE_120 = "?size=120";
        public const string IMAGE_SIZE_160 = "?size=160";
        public const string IMAGE_SIZE_240 = "?size=240";
        public const string IMAGE_SIZE_320 = "?size=320";
        public const string IMAGE_SIZE_480 = "?size=480";
        public const string IMAGE_SIZE_640 = "?size=640";
        public const string IMAGE_SIZE_960 = "?size=960";
        public const string IMAGE_SIZE_1080 = "?size=1080";
        public const string IMAGE_SIZE_1200 = "?size=1200";

        //ASSET数据来源

        public const string ASSET_SOURCE_FILE = "SOURCE_FILE";
        public const string ASSET_PLATFORM_FILE = "PLATFORM_FILE";
        public const string ASSET_CONFIG_FILE = "CONFIG_FILE";

        //ASSET平台

        public const string PLATFORM_CROSS = "CROSS";
        public const string PLATFORM_WINDOWS = "WINDOWS";
        public const string PLATFORM_IOS = "IOS";
        public const string PLATFORM_ANDROID = "ANDROID";

        public const string SHARE_PERSONAL_OPUS = "PERSONAL_OPUS";
        public const string SHARE_ONLINE_OPUS = "ONLINE_OPUS";

        /// <summary>
        /// 二级分类获取时缓存
        /// </summary>
        public List<FrontCategoryTagItem> curTagItems = new List<FrontCategoryTagItem>();

        /// <summary>
        /// A null list is ignored and the old cache is kept. A non-null list is stored by
        /// reference, so later changes the caller makes to that list show up in GetCurrentTagByKey.
        /// </summary>
        public void SetCurrentTag(List<FrontCategoryTagItem> tagItems)
        {
            if (tagItems != null)
            {
                this.curTagItems = tagItems;
            }
        }


        public void Init(string language, string area, string serverHost, string quanonexHost, string ucHost, string csDownloadHost, string csUploadHost, string commonCsHost,bool isShowMapEditor)
        {
            // Maps English display names to locale codes. A null or unrecognised name falls to
            // zh-CN, so "French" gives "zh-CN".
            switch (language)
            {
                case "Chinese":
                    Language = LANGUAGE_CHINESE;
                    break;
                case "English":
                    Language = LANGUAGE_ENGLISH;
                    break;
                case "Japanese":
                    Language = LANGUAGE_JAPANESE;
                    break;
                case "Chinese (Traditional)":
                    Language = LANGUAGE_HONGKONG;
                    break;
                default:
                    Language = LANGUAGE_CHINESE;
                    break;
            }
            // Enum.Parse is case-sensitive and throws on null or an unknown name. The throw
            // happens after Language has already changed but before any host is stored. A numeric
            // string that matches none of the three cases parses without error and falls to the CN
            // default.
            switch ((AreaType)(Enum.Parse(typeof(AreaType), area)))
            {
                case AreaType.China:
                    Area = AREA_CHINESE;
                    break;
                case AreaType.America:
                    Area = AREA_ENGLISH;
                    break;
                case AreaType.SoutheastAsia:
                    Area = AREA_HONGKONG;
                    break;
                default:
                    Area = AREA_CHINESE;
                    break;
            }
            // Hosts are stored as given, with no trimming or empty check, so an empty argument
            // replaces the previous value with "".
            ServerHost = serverHost;
            QuanonexHost = quanonexHost;
            UcHost = ucHost;
            CsDownloadHost = csDownloadHost;
            CsUploadHost = csUploadHost;
            CommonCsHost = commonCsHost;
            IsShowMapEditor = isShowMapEditor;
        }

        /// <summary>
        /// This overload stores language and area as given, with no mapping, and uses serverHost
        /// for the Quanonex host too. The other hosts keep their old values.
        /// </summary>
        public void Init(string language, string area, string serverHost)
        {
            // Values are stored verbatim, so this overload expects codes such as "zh-CN" and "CN".
            // Passing "Chinese" stores "Chinese", which GetLanguage then returns.
            Language = language;
            Area = area;
            ServerHost = serverHost;
            QuanonexHost = serverHost;
        }

        /// <summary>
        /// 找到当前的二级分类
        /// </summary>
        /// <param name="businessKey"></param>
        public string GetCurrentTagByKey(string businessKey)
        {
            // Scans the whole list without stopping, so when several items share a businessKey,
            // the last one's tagId wins. With no match or an empty cache, the result is "".
            // Example: [A→t1, B→t2, A→t3] with key A returns t3.
            string tags = string.Empty;
            for (int i = 0; i < curTagItems.Count; i++)
            {
                if (businessKey == curTagItems[i].businessKey)
                {
                    tags = curTagItems[i].tagId;
                }
            }

            return tags;
        }

        public void SetLanguageType(string language)
        {
            // Uses the same mapping as Init but changes only Language, leaving Area and the hosts
            // as they are.
            switch (language)
            {
                case "Chinese":
                    Language = LANGUAGE_CHINESE;
                    break;
                case "English":
                    Language = LANGUAGE_ENGLISH;
                    break;
                case "Japanese":
                    Language = LANGUAGE_JAPANESE;
                    break;
                case "Chinese (Traditional)":
                    Language = LANGUAGE_HONGKONG;
                    break;
                default:
                    Language = LANGUAGE_CHINESE;
                    break;
            }
        }

        /// <summary>
        /// These getters read the static fields, so they reflect the latest Init, SetLanguageType
        /// or direct assignment from anywhere.
        /// </summary>
        public string GetLanguage()
        {
            return Language;
        }

        public string GetArea()
        {
            return Area;
        }

        public string GetServerHost()
        {
            return ServerHost;
        }

        public string GetQuanonexHost()
        {
            return QuanonexHost;
        }

        public string GetUcHost()
        {
            return UcHost;
        }

        public string GetCsDownloadHost()
        {
            return CsDownloadHost;
        }

        public string GetCsUploadHost()
        {
            return CsUploadHost;
        }

        public string GetFidderHost()
        {
            return fidderHost;
        }

        public string GetCommonCsHost()
        {
            return CommonCsHost;
        }

        public bool GetIsShowMapEditor()
        {
            return IsShowMapEditor;
        }
    }
}
