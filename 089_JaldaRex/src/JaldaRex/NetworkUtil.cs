/*
 * Service host and query paths that are joined to a NetworkRequest's scheme and host. The host
 * carries no scheme. CoursewaresInfoUrl contains a {0} placeholder inside its chapters relation,
 * which has to be filled with string.Format before use.
 */
namespace JaldaRex
{
    public static class NetworkUtil
    {
        /// <summary>
        /// API路径
        /// </summary>
        public static string lcHost = "lifecycle.service.example";
        public static string k12InfoUrl = "/v0.6/categories/relations?patternPath=";
        public static string teachingMaterialInfoUrl = "/v0.6/teachingmaterials/actions/query?words=&limit=(0,1)&include=TI,EDU,CG&coverage=Org/nd/&category=";
        public static string chapterInfoUrl = "/v0.6/teachingmaterials/";
        public static string CoursewaresInfoUrl = "/v0.6/coursewares/actions/query?words&limit=(0,10)&include=TI,LC&category&relation=chapters/{0}/ASSOCIATE&coverage=Org/nd/&category=$F010003&category=$F060005&category=$F010004";
    }
}
