/*
 * Loads URL templates from a JSON file under StreamingAssets and expands them into finished URLs.
 * The lazily created Instance reads EBook/Config/UrlConfig.json into ConfigData once, and InitData
 * separately loads a K/V list from a JSON string into ParamListData. CalcUrl first finds a __mac
 * or auth placeholder, then fills placeholders named in the remote list, then assigns positional
 * values to the remaining ones in order. Last, it replaces the mac or auth placeholder with an
 * authorization string computed from the finished URL. GetUrlFormat maps a UrlConfigType to its
 * template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;

namespace EBookPlugin.Scripts.WebPlayer
{
    /// <summary>
    /// Url参数表
    /// </summary>
    public class UrlConfigMgr
    {
        /// <summary>
        /// InitData replaces this whole object, and sets it to null when called without data;
        /// remote lookups then return null.
        /// </summary>
        public UrlParamListData ParamListData = new UrlParamListData();
        /// <summary>
        /// Keeps this empty default when the file is missing, so templates read as null instead of
        /// the manager being null.
        /// </summary>
        public UrlConfigData ConfigData = new UrlConfigData();
        private UrlData _urlData = new UrlData();
        private static UrlConfigMgr _instance;

        public static UrlConfigMgr Instance
        {
            get
            {
                // Init runs only on first access, so the file is read once and later edits to it
                // are not picked up.
                if (_instance == null)
                {
                    _instance = new UrlConfigMgr();
                    _instance.Init();
                }
                return _instance;
            }
        }

        public UrlData UrlData { get { return _urlData; } }

        /// <summary>
        /// 配置文件路径
        /// </summary>
        private const string RELATIVE_PATH = "EBook/Config/UrlConfig.json";

        /// <summary>
        /// mac参数格式
        /// </summary>
        private const string MACREGEX = @"[&?]__mac={mac}";
        /// <summary>
        /// auth参数格式
        /// </summary>
        private const string AUTHREGEX = @"[&?]auth={auth}";

        /// <summary>
        /// 格式化参数符号
        /// </summary>
        private const string FORMAT_LEFT = "{";
        private const string FORMAT_RIGHT = "}";

        /// <summary>
        ///　添加参数格式化
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string AddParamFormat(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return null;
            }
            // Turns id into {id}, which is the exact text that SetParamValue replaces.
            return FORMAT_LEFT + param + FORMAT_RIGHT;
        }

        /// <summary>
        ///　去除参数格式化
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string RemoveParamFormat(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return null;
            }
            // Removes every brace in the text, so {id} becomes id.
            return param.Replace(FORMAT_LEFT, "").Replace(FORMAT_RIGHT, "");
        }

        /// <summary>
        /// 获取mac数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetMacFormat(string str)
        {
            if (ConfigData == null || string.IsNullOrEmpty(str))
            {
                return null;
            }

            // In .NET, {mac} that is not followed by a repeat count matches literally. The pattern
            // therefore only finds ?__mac={mac} or &__mac={mac}, and the placeholder has to be
            // named mac.
            var reg = new Regex(MACREGEX);
            var matchs = reg.Matches(str);
            // Zero matches and several matches are both treated as having no mac parameter.
            if (matchs.Count != 1)
            {
                return null;
            }
            return matchs[0].Value;
        }

        /// <summary>
        /// 获取auth数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetAuthFormat(string str)
        {
            if (ConfigData == null || string.IsNullOrEmpty(str))
            {
                return null;
            }

            // As with mac, this only finds a literal ?auth={auth} or &auth={auth}, exactly once.
            var reg = new Regex(AUTHREGEX);
            var matchs = reg.Matches(str);
            if (matchs.Count != 1)
            {
                return null;
            }
            return matchs[0].Value;
        }

        /// <summary>
        /// 从头部获取匹配字符串之前的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="matchStr"></param>
        /// <returns></returns>
        string RemoveStrBehind(string str, string matchStr)
        {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(matchStr))
            {
                return str;
            }
            var index = str.IndexOf(matchStr, StringComparison.Ordinal);
            if (index >= 0 && index < str.Length)
            {
                // Cuts at the first occurrence. For example, a/b?x=1&__mac={mac} cut at
                // &__mac={mac} gives a/b?x=1.
                return str.Remove(index);
            }
            return str;
        }

        /// <summary>
        /// 去除匹配字符串的前面字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="matchStr"></param>
        /// <returns></returns>
        string RemoveStrBefore(string str, string matchStr)
        {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(matchStr))
            {
                return str;
            }
            var index = str.IndexOf(matchStr, StringComparison.Ordinal);
            if (index >= 0 && index < str.Length)
            {
                return str.Remove(0, index + matchStr.Length);
            }
            return str;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string SetParamValueUseRemote(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            string ret = str;
            List<string> paramNames = GetParams(str);
            if (paramNames == null || paramNames.Count == 0)
            {
                return ret;
            }
            // Fills each placeholder whose name has a non-empty value in ParamListData. Names
            // without such a value stay as {name} for the positional values to fill.
            foreach (var paramName in paramNames)
            {
                var paramValue = GetParamValueFromRemote(paramName);
                if (!string.IsNullOrEmpty(paramValue))
                {
                    ret = SetParamValue(ret, paramName, paramValue);
                }
            }
            return ret;
        }

        /// <summary>
        /// 初始化本地数据配置
        /// </summary>
        private void Init()
        {
            string json = string.Empty;
            // Read with System.IO, so this needs streamingAssetsPath to be a readable folder;
            // otherwise File.Exists fails and ConfigData keeps its empty default.
            var path = Path.Combine(Application.streamingAssetsPath, RELATIVE_PATH);
            if (!File.Exists(path))
            {
                Debug.LogError("UrlConfig.json文件不存在");
                return;
            }
            json = File.ReadAllText(path);
            try
            {
                // On a parse error, ConfigData keeps its previous value.
                ConfigData = JsonConvert.DeserializeObject<UrlConfigData>(json);
            }
            catch (Exception)
            {
                Debug.LogError("UrlConfig.json反序列失败，请检查格式是否正确");
            }
        }

        /// <summary>
        /// 初始化运程数据配置
        /// </summary>
        public void InitData(string paramInfo = null)
        {
            // Clears the old list first, so an empty argument or unparsable JSON leaves no remote
            // parameters at all.
            ParamListData = null;
            if (string.IsNullOrEmpty(paramInfo))
            {
                return;
            }
            try
            {
                ParamListData = JsonConvert.DeserializeObject<UrlParamListData>(paramInfo);
            }
            catch (Exception)
            {
                Debug.LogError("Url ParamDatas反序列失败，请检查格式是否正确");
            }
        }

        /// <summary>
        /// 从链接中获取变量
        /// </summary>
        /// <returns></returns>
        public List<string> GetParams(string str)
        {
            var paramNames = new List<string>();

            if (string.IsNullOrEmpty(str))
            {
                return paramNames;
            }

            // Matches a pair of braces around letters, digits and underscores. For example,
            // /{host}/c?id={courseId} yields host and then courseId, and a name that appears twice
            // is listed twice.
            var reg = new Regex("{{1}[A-Za-z0-9_]+}{1}");

            var matches = reg.Matches(str);
            if (matches.Count == 0)
            {
                return paramNames;
            }
            foreach (Match match in matches)
            {
                paramNames.Add(RemoveParamFormat(match.Value));
            }
            return paramNames;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <returns></returns>
        public string GetParamValueFromRemote(string paramName)
        {
            if (ParamListData == null || ParamListData.ParamDatas == null)
            {
                return null;
            }
            // Compares K case-sensitively; the first matching entry wins and later duplicates are
            // ignored.
            var data = ParamListData.ParamDatas.Find(info => { return info.K.Equals(paramName); });
            if (data != null)
            {
                return data.V;
            }
            return null;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <returns></returns>
        public string GetParamValueFromLocal(string paramName)
        {
            // Performs the same lookup as above, but against the K/V list in the local config
            // file; CalcUrl does not use it.
            if (ConfigData == null || ConfigData.ParamDatas == null)
            {
                return null;
            }
            var data = ConfigData.ParamDatas.Find(info => { return info.K.Equals(paramName); });
            if (data != null)
            {
                return data.V;
            }
            return null;
        }

        /// <summary>
        /// 设置参数值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string SetParamValue(string str, string name, string value)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            var paramNames = GetParams(str);

            if (paramNames.Contains(name))
            {
                // string.Replace swaps every occurrence of {name}, so a name used twice in the
                // template gets the same value in both places.
                return str.Replace(AddParamFormat(name), value);
            }
            return str;
        }


        /// <summary>
        /// 计算URL连接，values[0]格式为http://www.baidu.com/getImformation?id={id}&token={token}&mac={mac}继续拼接2个参数
        /// values[1]为第1个{}的值，依次类推
        /// </summary>
        /// <returns></returns>
        public string CalcUrl(params string[] values)
        {
            if (ConfigData == null || values == null || values.Length < 1)
            {
                Debug.LogError("UrlConfigMgr未初始化成功或者传入的参数有误(url,param1,param2...???)");
                return null;
            }
            // values[0] is the template, and the remaining values fill its open placeholders in
            // order.
            string ret = values[0];
            // 判断是否有mac
            string macChar = GetMacFormat(ret);
            string macParamName = "";
            // Extracts mac from &__mac={mac}, so the loop below can skip that placeholder. With no
            // mac parameter, macChar is null and GetParams returns an empty list.
            var macParams = GetParams(macChar);
            if (macParams.Count > 0)
            {
                macParamName = macParams[0];
            }
            string authChar = GetAuthFormat(ret);
            string authParamName = "";
            var authParams = GetParams(authChar);
            if (authParams.Count > 0)
            {
                authParamName = authParams[0];
            }
            // Remote values are applied first, so the placeholders they fill drop out of the
            // positional list built just below.
            ret = SetParamValueUseRemote(ret);
            var j = 1;
            var paramNames = GetParams(ret);
            for (int i = 0; i < paramNames.Count; i++)
            {
                // mac and auth placeholders are left for the signing step and do not take a
                // positional value.
                if (!string.IsNullOrEmpty(macParamName) && paramNames[i].Equals(RemoveParamFormat(macParamName)))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(authParamName) && paramNames[i].Equals(RemoveParamFormat(authParamName)))
                {
                    continue;
                }
                if (j < values.Length)
                {
                    ret = SetParamValue(ret, paramNames[i], values[j]);
                    j++;
                }
                else
                {
                    // Missing values blank the placeholder. A template with {a} and {b} given only
                    // values[1] gets that value for a and an empty string for b.
                    ret = SetParamValue(ret, paramNames[i], "");
                }
            }

            // 使用mac获取鉴权信息
            if (!string.IsNullOrEmpty(macChar))
            {
                var afterMac = "";
                // Saves everything after the mac parameter, so it can be reattached after the text
                // to sign has been cut off.
                var i = ret.IndexOf(macChar, StringComparison.Ordinal);
                if (i > 0)
                {
                    afterMac = ret.Substring(i + macChar.Length);
                }
                ret = RemoveStrBehind(ret, macChar);
                var uri = new Uri(ret);
                var index = ret.IndexOf(uri.Host, StringComparison.Ordinal);
                // The signed text is everything after the first occurrence of the host name,
                // meaning the path and query before the mac parameter, such as /api/x?id=5.
                var str = ret.Remove(0, uri.Host.Length + index);
                var authStr = VLAuthorization.Authorization.Instance.GetAuthorization("GET", str, uri.Host);
                // The authorization string is Base64 encoded as ASCII before it replaces {mac}.
                var encodeStr = BaseCode.EncodeBase64(Encoding.ASCII, authStr);
                // Reattaches the mac parameter and any trailing parameters, so that {mac} can be
                // replaced in place.
                ret = ret + macChar + afterMac;//接上原来的后缀
                ret = SetParamValue(ret, RemoveParamFormat(macParamName), encodeStr);
            }
            else if (!string.IsNullOrEmpty(authChar))
            {
                var afterMac = "";
                var i = ret.IndexOf(authChar, StringComparison.Ordinal);
                if (i > 0)
                {
                    afterMac = ret.Substring(i + authChar.Length);
                }
                string http = "http://";
                string https = "https://";
                ret = RemoveStrBehind(ret, authChar);
                string str = string.Empty;
                string httpPartStr = string.Empty;
                if (ret.Contains(http))
                {
                    str = RemoveStrBefore(ret, http);
                    httpPartStr = http;
                }
                else if (ret.Contains(https))
                {
                    str = RemoveStrBefore(ret, https);
                    httpPartStr = https;
                }
                // Keeps only the scheme and host. The URI built below then has a PathAndQuery of
                // /, so the auth string is computed for GET on / at that host, not on the full
                // path.
                str = RemoveStrBehind(str, "/");
                var uri = new Uri(httpPartStr + str);
                // Unlike the mac branch, the result is percent-escaped rather than Base64 encoded.
                var authStr = Uri.EscapeDataString(VLAuthorization.Authorization.Instance.GetAuthorization(@"GET", uri.PathAndQuery, uri.Host));
                ret = ret + authChar + afterMac;
                ret = SetParamValue(ret, RemoveParamFormat(authParamName), authStr);
            }
            return ret;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetUrlFormat(UrlConfigType type)
        {
            if (ConfigData == null)
            {
                Debug.LogError("UrlConfigMgr未初始化成功");
                return null;
            }
            // Types without a case, and fields absent from the JSON, give null. CalcUrl then
            // returns null for such a template without logging an error.
            switch (type)
            {
                case UrlConfigType.CourseUrl:
                    return ConfigData.CourseUrl;
                case UrlConfigType.CourseCataResourseUrl:
                    return ConfigData.CourseCataResourseUrl;
                case UrlConfigType.GoodQuestionUrl:
                    return ConfigData.GoodQuestionUrl;
                case UrlConfigType.KnowledgeUrl:
                    return ConfigData.KnowledgeUrl;
                case UrlConfigType.StudyReportUrl:
                    return ConfigData.StudyReportUrl;
                case UrlConfigType.Web99uUrl:
                    return ConfigData.Web99uUrl;
                case UrlConfigType.ForumsUrl:
                    return ConfigData.ForumsUrl;
                case UrlConfigType.LannerexHost:
                    return ConfigData.LannerexHost;
                case UrlConfigType.ActivitycourseWeb:
                    return ConfigData.ActivitycourseWeb;
                case UrlConfigType.WordsCardUrl:
                    return ConfigData.WordsCardUrl;
                default:
                    return null;
            }
        }
    }
}
