namespace ResClassify
{
    /// <summary>
    /// Front-end category node; parentId links a child to its parent, and nodes are grouped by
    /// dimensionId.
    /// </summary>
    public class FrontCategoryItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string id;
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
        public string description;
        [Newtonsoft.Json.JsonProperty(PropertyName = "icon")]
        public string iconUrl;
        [Newtonsoft.Json.JsonProperty(PropertyName = "parent_id")]
        public string parentId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "dimension_id")]
        public string dimensionId;
        /// <summary>How a shop shows the category's books (104's BookGroupType: 1 a row, 2 a column, 3 a grid; 0 none).</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "layout")]
        public int layout;
    }
}
