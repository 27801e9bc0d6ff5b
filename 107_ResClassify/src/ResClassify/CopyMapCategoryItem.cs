/*
 * One category entry read from JSON. categoryNodeMode has no JsonProperty, so Newtonsoft matches
 * it by its member name.
 */
namespace ResClassify
{
    /// <summary>
    /// 制图包类别列表项信息
    /// </summary>
    [System.Serializable]
    public class CopyMapCategoryItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "catalog_id")]
        public string categoryId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string categoryName;
        // 分类结点类型
        public CategoryNodeMode categoryNodeMode;
    }
}
