/*
 * Identifies one downloadable resource by id, category and platform, and joins the three into a
 * lowercase cache key.
 */
using PririNia.QUANONEXHttpClient.Util;

namespace PririNia.QUANONEXHttpClient.Bean
{
    public class DownloadModel
    {

        public string ResourceId;
        public string LanbeTecCategory;
        public string Platform;

        /// <summary>
        /// Leaves all three fields null until they are assigned.
        /// </summary>
        public DownloadModel()
        {
        }

        public DownloadModel(string resourceId, string lanbeTecCategory, string platform)
        {
            ResourceId = resourceId;
            LanbeTecCategory = lanbeTecCategory;
            Platform = platform;
        }

        /// <summary>
        /// Example: ("AbC", "Model", "Win") gives "abc_model_win", and a null part joins as an
        /// empty string, so ("A", null, "Win") gives "a__win".
        /// </summary>
        public string CacheKey
        {
            get { return (ResourceId + "_" + LanbeTecCategory + "_" + Platform).ToLower(); }
        }
    }
}
