/*
 * Kinds of URL configuration, each pinned to an explicit number from 0 to 9, so reordering members
 * keeps their values.
 */
namespace EBookPlugin.Scripts.WebPlayer
{
    public enum UrlConfigType
    {
        CourseUrl = 0,
        KnowledgeUrl = 1,
        StudyReportUrl = 2,
        CourseCataResourseUrl = 3,
        Web99uUrl = 4,
        GoodQuestionUrl = 5,
        ForumsUrl = 6,
        LannerexHost = 7,
        ActivitycourseWeb = 8,
        WordsCardUrl = 9,
    }
}
