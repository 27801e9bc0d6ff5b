namespace ResClassify
{
    public class FrontCategoryTagItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "tag_dimension_id")]
        public string tagId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "business_key")]
        public string businessKey;
        /// <summary>
        /// This attribute applies to dimensionTitle below; the comment line between them does not
        /// change that.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "dimension_title")]
        // 维度名称
        public string dimensionTitle;
    }
}
