/*
 * Static helpers that build page URLs from templates held in the local URL config. Each Calc
 * method fetches a template with UrlConfigMgr.Instance.GetUrlFormat and passes it to CalcUrl as
 * the first element, followed by its arguments in placeholder order. The Get methods instead
 * return fields of UrlConfigMgr.Instance.UrlData as stored. The first use of UrlConfigMgr.Instance
 * is what loads the config file.
 */
namespace EBookPlugin.Scripts.WebPlayer
{
    public class CalculateUrl
    {
        /*
         * host:域名
         * projectCode：工程code
         * courseId:课程id
        */
        public static string CalcCourseUrl(string host, string projectCode, string courseId)
        {
            // Arguments fill the template's {name} placeholders from left to right. A template
            // with {host}, {code} and {id} receives host, projectCode and courseId in that order.
            // A placeholder already filled from the remote parameter list does not take an
            // argument, so later arguments shift forward to the next open placeholder.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.CourseUrl), host, projectCode, courseId });
        }
        /*
         * host:域名
         * projectCode：工程code
         * courseId:知识讲堂课程id
        */
        public static string CalcKnowledgeUrl(string host, string projectCode, string knowledgeCourseId)
        {
            // Follows the same positional rule as the course URL; only the template differs.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.KnowledgeUrl), host, projectCode, knowledgeCourseId });
        }
        /*
         * projectId:工程code
         * appId;课程系统应用ID
         * courseId:课程ID
         * techId：教学班ID
         * locale:课程语言 简体中文 zh-cn  繁体 zh-tw  英文 en-us
         * istaskmode:数据来源 normal 普通 task 任务课程
        */
        public static string CalcStudyReportUrl(string projectId, string appId, string courseId, string techId, string locale, string istaskmode)
        {
            // Takes no host argument, so any host has to be written in the template or come from
            // the remote parameter list.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.StudyReportUrl), projectId, appId, courseId, techId, locale, istaskmode });
        }
        /*
         * host:域名
         * projectCode：工程code
         * courseId:课程id
         * cata_type:目录类型
         * cata_id:目录id
         * resource_id:资源id
        */
        public static string CalcCataResourseUrl(string host, string projectCode, string courseId, string cata_type, string cata_id, string resource_id)
        {
            // Template placeholders beyond these six arguments become empty strings, and arguments
            // beyond the open placeholders are ignored.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.CourseCataResourseUrl), host, projectCode, courseId, cata_type, cata_id, resource_id });
        }

        /*
         * 99U
         * lng：语言
        */
        public static string CalcWeb99uUrl(string lng)
        {
            // If the template carries a mac or auth placeholder, CalcUrl signs the URL after lng
            // has been inserted.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.Web99uUrl), lng });
        }
        /*
         * 好问题
         * appId：应用Id
         * moduleId：模块Id
        */
        public static string CalcGoodQuestionUrl(string appId, string moduleId)
        {
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.GoodQuestionUrl), appId, moduleId });
        }
        /*
         * 论坛
         * lng：语言
         * moduleId：模块Id
        */
        public static string CalcForumsUrl(string lng, string moduleId)
        {
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.ForumsUrl), lng, moduleId });
        }
        /*
         * host:域名
         * component:component
         * projectCode：工程code
         * courseId:课程id
         * instanceid:instanceid
         * nodeid:nodeid
         * preview:preview  0-启动 1-预览
         * shrink:shrink
        */
        public static string CalcActivitycourseWeb(string host, string component, string projectcode, string appid, string courseid, string instanceid, string nodeid, string preview, string shrink)
        {
            // Nine positional arguments, whose order here has to match the placeholder order in
            // the ActivitycourseWeb template.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.ActivitycourseWeb), host, component, projectcode, appid, courseid, instanceid, nodeid, preview, shrink });
        }


        /// <summary>
        /// Unlike the Calc methods, these getters do no placeholder substitution.
        /// </summary>
        public static string GetCourseUrl()
        {
            return UrlConfigMgr.Instance.UrlData.CourseUrl;
        }

        public static string GetImportantUrl()
        {
            return UrlConfigMgr.Instance.UrlData.ImportantUrl;
        }
        public static string GetKnowledgeUrl()
        {
            return UrlConfigMgr.Instance.UrlData.KnowledgeUrl;
        }

        public static string GetStudyReportUrl()
        {
            return UrlConfigMgr.Instance.UrlData.StudyReportUrl;
        }

        /// <summary>
        /// 计算单词卡学习页面的URL，参数简体中文 "zh-cn"  繁体 "zh-tw"  英文 "en-us"
        /// </summary>
        /// <param name="language"></param>
        /// <param name="wordsCardId"></param>
        /// <returns></returns>
        public static string CalcWordsCardUrl(string language, string wordsCardId)
        {
            // The word card id fills the second placeholder that is neither mac, auth nor supplied
            // by the remote list.
            return UrlConfigMgr.Instance.CalcUrl(new[] { UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.WordsCardUrl), language, wordsCardId });
        }
    }
}
