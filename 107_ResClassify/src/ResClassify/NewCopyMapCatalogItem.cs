/*
 * Body holding a single new name under "new_name".
 */
namespace ResClassify
{
    [System.Serializable]
    public class NewCopyMapCatalogItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "new_name")]
        public string newName;
    }
}
