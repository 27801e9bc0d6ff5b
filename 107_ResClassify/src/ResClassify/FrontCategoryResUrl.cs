namespace ResClassify
{
    public class FrontCategoryResUrl
    {
        /// <summary>
        /// Address returned for a resource.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
        public string url;
    }
}
