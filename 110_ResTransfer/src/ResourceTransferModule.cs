/*
 * Holds the data classes for resource metadata and resource queries. ResourceInfoData carries one
 * resource's titles, tags, categories, coverages, previews and per-key tech info, plus an id,
 * error text and success flag. Its helpers write previews and dependencies, and read lod levels
 * and the style name back out of categoryInfo and techInfoData. CategoryInfoData and
 * ResListInfoData wrap query results with totals, a success flag and error text, and
 * CoverageInfoData holds one coverage target and strategy.
 */
using System.Collections;
using System.Collections.Generic;

namespace ResTransfer
{
    /// <summary>
    /// 资源信息类
    /// </summary>
    public class ResourceInfoData
    {
        /// <summary>
        /// Set once to a new GUID in the constructor and exposed only read-only through ResTaskID,
        /// so each instance has its own task id.
        /// </summary>
        private string resTaskID = null;        

        public string title = null;
        public string language = null;
        public string discription = null;
        public Dictionary<string, string> globalTitle = new Dictionary<string, string>();
        public Dictionary<string, string> globalDescription = new Dictionary<string, string>();
        public Dictionary<string, List<string>> globalTags = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> globalKewords = new Dictionary<string, List<string>>();
        public List<string> keywords = new List<string>();
        public List<string> tags = new List<string>();
        public Hashtable customProperties = new Hashtable();
        public LifeCycleItem lifeCycle = new LifeCycleItem();
        public EducationInfoItem educationInfo = new EducationInfoItem();
        public CopyRightItem copyright = new CopyRightItem();
        /// <summary>
        /// Keyed by category code; GetResStyle reads the RE entry and uses its first item's
        /// taxonname.
        /// </summary>
        public Dictionary<string, List<CategoryItem>> categoryInfo = new Dictionary<string, List<CategoryItem>>();
        public List<CoverageItem> coverages = new List<CoverageItem>();
        public List<RelationItem> relations = new List<RelationItem>();      
        /// <summary>
        /// Keyed by logo tag; SetPreview writes here, one path per tag.
        /// </summary>
        public Dictionary<string, string> preview = new Dictionary<string, string>();
		/// <summary>
		/// Keys are underscore-separated strings. GetLodList reads the segments starting with LOD
		/// under the current platform prefix, and GetResStyle reads the last segment as a style.
		/// </summary>
		public Dictionary<string, TechInfoItem> techInfoData = new Dictionary<string, TechInfoItem>();


        /// <summary>
        /// ResourceID starts null, as do the title, language and description strings, while the
        /// collections start empty so callers can add to them without null checks.
        /// </summary>
        public string ResourceID = null;
        public string PreviewFile = "";//预览文件本地路径
        public List<LogoInfoItem> logoInfoData = new List<LogoInfoItem>();
        public string ErrorMsg = ""; ///错误返回信息
        public bool IsSuccess = false;//判断请求是否成功
        public string UserID = "";//资源类，用于资源模板生成  2021-9-15

        public ResourceInfoData()
        {
            this.resTaskID = System.Guid.NewGuid().ToString();
        }

        public string ResTaskID
        {
            get { return resTaskID; }
        }

        //设置预览 Res/constantTwoDimension/png_icon.png
        public void SetPreview(string logoTag, string strPreviewPath , PreviewSize size = PreviewSize.SIZE_Default)
        {
            string sizeTag = "";
            // The default size adds nothing. Any other size appends its numeric enum value as a
            // query; for example, a size whose value is 128 turns a.png into a.png?size=128.
            if(size != PreviewSize.SIZE_Default)
            {
                int isize = (int)size;
                sizeTag = "?size=" + isize.ToString();
            }

            // The indexer replaces any earlier preview for the same tag instead of throwing.
            this.preview[logoTag] = strPreviewPath + sizeTag;
        }
        //按平台获取包体信息
        public TechInfoItem GetTeckInfoItemByKey(string strKey)
        {
            if (this.techInfoData == null || this.techInfoData.Count < 0)
                return null;

            // TryGetValue sets itemInfo to null when the key is missing, so the new instance is
            // discarded and callers get null for an unknown key.
            TechInfoItem itemInfo = new TechInfoItem();
            this.techInfoData.TryGetValue(strKey, out itemInfo);
            return itemInfo;
        }
        //设置依赖项
        public void SetDependResList(List<string> listRes)
        {
            // An existing DependList entry is replaced, because Hashtable.Add would throw on a
            // duplicate key.
            if (this.customProperties.ContainsKey("DependList"))
            {
                this.customProperties["DependList"] = listRes;
                return;
            }
            this.customProperties.Add("DependList", listRes);
        }


        //获取lod列表，如没有包体属性返回LodNone
        public List<string> GetLodList()
        {
            List<string> result = new List<string>();
            // Only keys starting with this platform string count. If it returns pc, keys pc_LOD0
            // and pc_LOD1_pixar give LOD0 and LOD1.
            string strPre = CommonFun.GetCurrentPlatform();//需要当前的平台
            foreach (KeyValuePair<string , TechInfoItem> tkey in this.techInfoData)
            {
                string strKey = tkey.Key;
                if(strKey.StartsWith(strPre))
                {
                    string[] strSplit = strKey.Split('_');
                    for(int i = 0; i< strSplit.Length;++i)
                    {
                        string strLodPre = "LOD";
                        // Any segment starting with LOD is taken. The same level found under two
                        // keys is added twice, because duplicates are not removed.
                        if(strSplit[i].StartsWith(strLodPre))
                        {
                            result.Add(strSplit[i]);
                        }
                    }
                }
            }
            // With no matching key, the list is not empty but holds the single NONE name.
            if (result.Count == 0)
                result.Add(ResLod.NONE.ToString());
            return result;
        }
        //获取风格
        public string GetResStyle()
        {
            string strName = "";            
            string strCateRE = "RE";
            List<CategoryItem> itemInfo = new List<CategoryItem>();
            // Only the first RE item is looked at: the loop stops after it whether or not its
            // taxonname is empty.
            if(this.categoryInfo.TryGetValue(strCateRE, out itemInfo))
            {
                for(int i = 0; i < itemInfo.Count; ++i)
                {
                    CategoryItem item = itemInfo[i];
                    if (string.IsNullOrEmpty(item.taxonname))
                        break;
                    strName = item.taxonname;
                    break;
                }
            }
            if (string.IsNullOrEmpty(strName) == false)
                return strName;

            // Falls back to the tech info keys when there is no RE category name. The first key
            // whose last underscore segment equals a known style's lower-cased name decides the
            // Chinese display name; a key ending in _pixar, for example, gives the Pixar name.
            // Keys are visited in dictionary order, so when keys carry different styles the result
            // depends on that order.
            foreach(KeyValuePair<string,TechInfoItem> item in this.techInfoData)
            {
                string[] strSplit = item.Key.Split('_');
                string strStyle = strSplit[strSplit.Length - 1];
                if (strStyle== ResStyle.Realistic.ToString().ToLower())
                {
                    strName = "唯美写实";
                    return strName;
                }
                else if (strStyle == ResStyle.TwiceElement.ToString().ToLower())
                {
                    strName = "二次元";
                    return strName;
                }
                else if (strStyle == ResStyle.Pixar.ToString().ToLower())
                {
                    strName = "皮克斯";
                    return strName;
                }
                else if (strStyle == ResStyle.Poto.ToString().ToLower())
                {
                    strName = "卡通方块";
                    return strName;
                }
                else if (strStyle == ResStyle.InkPaintingStyle.ToString().ToLower())
                {
                    strName = "水墨风格";
                    return strName;
                }
                else if (strStyle == ResStyle.Caricature.ToString().ToLower())
                {
                    strName = "漫画";
                    return strName;
                }
                else if (strStyle == ResStyle.WaterColour.ToString().ToLower())
                {
                    strName = "水彩";
                    return strName;
                }
                else if (strStyle == ResStyle.OilPainting.ToString().ToLower())
                {
                    strName = "油画";
                    return strName;
                }
                else if (strStyle == ResStyle.Sketch.ToString().ToLower())
                {
                    strName = "素描";
                    return strName;
                }
                else if (strStyle == ResStyle.BlackAndWhitePrints.ToString().ToLower())
                {
                    strName = "黑白版画";
                    return strName;
                }
                else if (strStyle == ResStyle.Inkpainting.ToString().ToLower())
                {
                    strName = "水墨";
                    return strName;
                }
                else if (strStyle == ResStyle.AmericanNostalgia.ToString().ToLower())
                {
                    strName = "美式怀旧";
                    return strName;
                }
                else if (strStyle == ResStyle.QHandDrawn.ToString().ToLower())
                {
                    strName = "Q版手绘";
                    return strName;
                }
                else if (strStyle == ResStyle.RealisticLOD0.ToString().ToLower())
                {
                    strName = "唯美写实LOD0";
                    return strName;
                }
                else if (strStyle == ResStyle.NewTwiceElement.ToString().ToLower())
                {
                    strName = "新二次元";
                    return strName;
                }
                else if (strStyle == ResStyle.NewPixar.ToString().ToLower())
                {
                    strName = "新皮克斯";
                    return strName;
                }
            }
            if (string.IsNullOrEmpty(strName) == false)
                return strName;
            // Returned when neither source yields a style.
            return "无";
        }
    }

    /// <summary>
    /// 分类信息
    /// </summary>
    public class CategoryInfoData
    {
        public int nTotal;
        public bool IsSuccess;
        public List<ResCategoryItem> listCategory = new List<ResCategoryItem>();
        public string ErrorMsg = ""; ///错误返回信息
    }


    public class ResListInfoData
    {
        public int nTotal;//资源列表查询到的资源总数
        public List<ResourceInfoData> listRes = new List<ResourceInfoData>();
        /// <summary>
        /// Unlike CategoryInfoData, the success flag here starts true.
        /// </summary>
        public bool IsSuccess = true;
        public string ErrorMsg = ""; ///错误返回信息
    }


    public class CoverageInfoData
    {
        public CoverageInfoData()
        {

        }

        /// <summary>
        /// Sets all four fields; the parameterless constructor leaves them null.
        /// </summary>
        public CoverageInfoData(string strtarget , string targetType , string strstrategy , string targetTitle)
        {
            this.target = strtarget;
            this.target_type = targetType;
            this.strategy = strstrategy;
            this.target_title = targetTitle;
        }

        public string target { get; set; }
        public string target_type { get; set; }
        public string strategy { get; set; }
        public string target_title { get; set; }
    }


}
