/*
 * Sends e-book usage analytics through PriviZo.Statistic.StatisticManager. Init loads a JSON
 * config into a static CloudAtlas instance, picks the Android or PC key by the running platform,
 * and hands the key, version, channel, debug flag and environment to the manager. Login and LogOut
 * forward the user session. Every other static method packs its arguments into a string dictionary
 * under fixed parameter names and sends it with one of the event-name constants. Only Init and
 * GetEnvType touch the static instance; the event methods go straight to
 * StatisticManager.Instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EBookPlugin
{
    /// <summary>
    /// The public properties double as the config file's schema. Newtonsoft fills them by matching
    /// JSON property names, and any key absent from the file keeps its default: false, 0 or empty
    /// string.
    /// </summary>
    public class CloudAtlas
    {
        public bool DebugMode
        {
            get;  set;
        }
      
        /// <summary>
        /// StatisticEnvType 枚举
        /// PriviZo.Statistic.StatisticEnvType
        /// </summary>
        public int StatisticEnvType
        {
            // Kept as a plain int so the config file holds a number. GetEnvType casts it to the
            // enum without checking that the value names a member.
            get;set;
        }
        public string ApplyKeyForPC
        {
            get;set;
        } = string.Empty;

        public string ApplyKeyForAndroid
        {
            get;set;
        } = string.Empty;

        public string ApplyVersion
        {
            get;set;
        } = string.Empty;

        public string ChannelName
        {
            get;set;
        } = string.Empty;

        /// <summary>
        /// Created by Init and then replaced by the deserialized config. It stays null until Init
        /// runs, so GetEnvType must not be called earlier.
        /// </summary>
        private static CloudAtlas _instance = null;

        /// <summary>
        /// Each string is an event name passed as the first argument of StatisticEventMap. Each of
        /// the thirteen event methods below uses exactly one of them, and no two share one.
        /// </summary>
        private static readonly string _login = "ebook_login";
        private static readonly string _loginout = "ebook_loginout";
        private static readonly string _readbookclick = "ebook_readbookclick";
        private static readonly string _readbookenter = "ebook_readbookenter";
        private static readonly string _readbookout = "ebook_readbookout";
        private static readonly string _learningcenterclick = "ebook_learningcenterclick";
        private static readonly string _learningcenterout = "ebook_learningcenterout";
        private static readonly string _selecttoolclick = "ebook_selecttoolclick";
        private static readonly string _selecttoolclickout = "ebook_selecttoolclickout";
        private static readonly string _selecttoolsavenote = "ebook_selecttoolsavenote";
        private static readonly string _selecttoolunderline = "ebook_selecttoolunderline";
        private static readonly string _selecttoolpediasearch = "ebook_selecttoolpediasearch";
        private static readonly string _pageturn = "ebook_pageturn";

        /// <summary>
        /// Init can be called again. Each call rereads cfgPath and initializes the manager again
        /// with whatever the file holds then. If the file is missing, the instance created here, or
        /// the one left from an earlier call, keeps its values and those are passed on.
        /// </summary>
        public static void Init(string cfgPath,string sdkPath)
        {
            if (_instance == null)
            {
                _instance = new CloudAtlas();
            }
            // This must run before the key and version reads below, because it swaps _instance for
            // the object parsed from the file. Reading through an earlier reference would give the
            // old values.
            _instance.ReadCloudPicJson(cfgPath);
            var appKey = _instance.ApplyKeyForPC;
            // Android uses ApplyKeyForAndroid. Every other platform, the editor included, keeps
            // ApplyKeyForPC.
            if (Application.platform == RuntimePlatform.Android)
            {
                appKey = _instance.ApplyKeyForAndroid;
            }
            PriviZo.Statistic.StatisticManager.Instance.Initialize(sdkPath, appKey, _instance.ApplyVersion, _instance.ChannelName, _instance.DebugMode, GetEnvType());
        }
        /// <summary>
        /// Although this is an instance method, it writes the static _instance rather than this
        /// object, so Init reads the settings through _instance afterwards. Read and parse errors
        /// are logged and rethrown, so Init stops before the manager is initialized.
        /// </summary>
        private void ReadCloudPicJson(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    Debug.LogError(path + " : is Missing");
                    return;
                }
                StreamReader sr = new StreamReader(path);
                string content = sr.ReadToEnd();
                sr.Close();

                _instance = Newtonsoft.Json.JsonConvert.DeserializeObject<CloudAtlas>(content);        
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
                throw;
            }
        }
        private static PriviZo.Statistic.StatisticEnvType GetEnvType()
        {
            return (PriviZo.Statistic.StatisticEnvType)_instance.StatisticEnvType;
        }

        /// <summary>
        /// 登录
        /// </summary>
        public static void Login(string userId)
        {
            // userId must be the decimal text of a 64-bit integer. long.Parse throws
            // FormatException for text such as "abc" and OverflowException above
            // 9223372036854775807. In either case the log line below is skipped.
            PriviZo.Statistic.StatisticManager.Instance.LogIn(long.Parse(userId), "");
            Debug.Log("CloudAtlas is Login .");
        }

        /// <summary>
        /// 退出
        /// </summary>
        public static void LogOut()
        {
            PriviZo.Statistic.StatisticManager.Instance.LogOut();
            Debug.Log("CloudAtlas is LoginOut .");
        }

        /// <summary>
        /// 登录时间
        /// </summary>
        public static void LoginTime(string userId, string logintime)
        {
            // Times come in as strings the caller has already formatted and are sent unchanged.
            // UserId and LoginTime are the parameter names the analytics call receives.
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "UserId",userId }
                , { "LoginTime",logintime }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _login,
                parameters
                );
        }

        /// <summary>
        /// 退出登录时间
        /// </summary>
        public static void LoginOutTime(string userId, string loginouttime, string logintimespan)
        {
            // LoginTimeSpan is taken from the caller and is not computed here from the two times.
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "UserId",userId }
                , { "LoginOutTime",loginouttime }
                , { "LoginTimeSpan",logintimespan }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _loginout,
                parameters
                );
        }
        /// <summary>
        /// 电子书阅读按钮根据电子书的单击
        /// </summary>
        public static void ReadbookClick(string name, string guid)
        {
            // Book events identify the book by both name and guid. A Dictionary<string,string>
            // accepts null values, so nothing here rejects a missing argument before it is sent.
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _readbookclick,
                parameters
                );
        }

        /// <summary>
        /// 阅读书籍进入
        /// </summary>
        public static void ReadbookEnter(string name, string guid, string loadingtime)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
                , { "LoadingTime",loadingtime }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _readbookenter,
                parameters
                );
        }

        /// <summary>
        /// 阅读书籍退出
        /// </summary>
        public static void ReadbookOut(string name, string guid, string readtime)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
                , { "ReadTime",readtime }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _readbookout,
                parameters
                );
        }

        /// <summary>
        /// 学习中心按键单击
        /// </summary>
        public static void LearningcenterClick(string name, string guid)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _learningcenterclick,
                parameters
                );
        }

        /// <summary>
        /// 学习中心退出
        /// </summary>
        public static void LearningcenterOut(string name, string guid, string learningtime)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
                , { "LearningTime",learningtime }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _learningcenterout,
                parameters
                );
        }

        /// <summary>
        /// 选中的工具按键单击
        /// </summary>
        public static void SelecttoolClick(string name, string guid)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _selecttoolclick,
                parameters
                );
        }

        /// <summary>
        /// 选中的工具页面退出
        /// </summary>
        public static void SelecttoolClickOut(string name, string guid, string learningtime)
        {
            // This method reuses the LearningTime parameter name for the time spent on the tool
            // page, so it is reported under the same key as LearningcenterOut.
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
                , { "LearningTime",learningtime }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _selecttoolclickout,
                parameters
                );
        }

        /// <summary>
        /// 选择工具菜单点击保存笔记
        /// </summary>
        public static void SelecttoolSaveNote(string name, string guid)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _selecttoolsavenote,
                parameters
                );
        }

        /// <summary>
        /// 选择工具菜单画线
        /// </summary>
        public static void SelecttoolUnderline(string name, string guid)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _selecttoolunderline,
                parameters
                );
        }

        /// <summary>
        /// 选择工具菜单微词典
        /// </summary>
        public static void SelecttoolPediasearch(string name, string guid)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _selecttoolpediasearch,
                parameters
                );
        }

        /// <summary>
        /// 点击页码
        /// </summary>
        public static void Pageturn(string name, string guid)
        {
            // Only the book name and guid are sent; no page number goes with this event.
            Dictionary<string, string> parameters = new Dictionary<string, string> {
                 { "BookName",name }
                , { "BookGuid",guid }
            };
            PriviZo.Statistic.StatisticManager.Instance.StatisticEventMap(
                _pageturn,
                parameters
                );
        }
    }
}
