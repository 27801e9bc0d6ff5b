/*
 * Two plain data classes with no behavior: UploadInfo gathers an asset's descriptive fields and
 * holds one ThemeInfos.
 */
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    public class ThemeInfos
    {
        public string[] subjectCategorys = new string[0];
        public string[] styleCategorys = new string[0];
    }
    public class UploadInfo
    {
        public string title;
        public string fileName;
        public string preview;
        public string version;
        public string coverageInfo;
        public string[] keywords;
        public string[] tags;
        public string[] resourceLibraryCategorys;
        public string author;
        public string provider;
        public bool isOnline;
        /// <summary>
        /// This is created up front with empty category arrays, unlike keywords, tags,
        /// resourceLibraryCategorys and dependList, which start null.
        /// </summary>
        public ThemeInfos themeInfo = new ThemeInfos();
        public AnimalAssetType assetType;
        public int vipLevel;
        public List<string> dependList;
    }
}
