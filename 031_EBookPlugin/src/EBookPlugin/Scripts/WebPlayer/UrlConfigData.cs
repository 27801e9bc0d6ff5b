/*
 * Plain data classes that JSON deserialisation fills with URL settings. UrlConfigData mirrors the
 * local config file: one URL template with {name} placeholders per page type, plus a K/V parameter
 * list. UrlParamListData holds a K/V list supplied as a JSON string, and UrlData holds four ready
 * URLs.
 */
using System.Collections.Generic;

namespace EBookPlugin.Scripts.WebPlayer
{
    /// <summary>参数</summary>
    public class UrlParamData
    {
        /// <summary>参数名</summary>
        public string K;

        /// <summary>参数值</summary>
        public string V;
    }
    /// <summary>参数列表</summary>
    public class UrlParamListData
    {
        /// <summary>参数列表</summary>
        public List<UrlParamData> ParamDatas = new List<UrlParamData>();
    }

    /// <summary>Url配置</summary>
    public class UrlConfigData
    {
        /// <summary>课程链接</summary>
        public string CourseUrl;
        /// <summary>知识讲堂链接</summary>
        public string KnowledgeUrl;
        /// <summary>学习报告</summary>
        public string StudyReportUrl;
        /// <summary>课程目录与资源链接</summary>
        public string CourseCataResourseUrl;
        /// <summary>99U链接</summary>
        public string Web99uUrl;
        /// <summary>好问题链接</summary>
        public string GoodQuestionUrl;
        /// <summary>论坛</summary>
        public string ForumsUrl;
        /// <summary>域名</summary>
        public string LannerexHost;
        /// <summary>活动出课看</summary>
        public string ActivitycourseWeb;
        /// <summary>参数列表</summary>
        public List<UrlParamData> ParamDatas = new List<UrlParamData>();
        /// <summary>单词卡链接</summary>
        public string WordsCardUrl;
    }

    /// <summary>
    /// UrlConfigMgr creates this empty and exposes it through its UrlData property.
    /// </summary>
    public class UrlData
    {
        /// <summary>课程链接</summary>
        public string CourseUrl;
        /// <summary>重点课件</summary>
        public string ImportantUrl;
        /// <summary>知识讲堂链接</summary>
        public string KnowledgeUrl;
        /// <summary>学习报告</summary>
        public string StudyReportUrl;
    }
}
