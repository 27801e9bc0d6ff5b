/*
 * Request body carrying one app id under "app_id". The id starts as an empty string, so
 * serializing an unset body gives "" rather than null.
 */
namespace ResClassify
{
    [System.Serializable]
    public class CollectBody
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")] 
        public string appId = string.Empty;
        public CollectBody SetAppId(string appId)
        {
            this.appId = appId;
            return this;
        }
    }
}
