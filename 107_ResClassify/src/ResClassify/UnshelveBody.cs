/*
 * Request body holding only an app id, set through SetId and sent as "app_id".
 */
using Newtonsoft.Json;

namespace ResClassify
{
    public class UnshelveBody
    {
        public UnshelveBody SetId(string appId)
        {
            this.appId = appId;
            return this;
        }
        [JsonProperty("app_id")] 
        public string appId;
    }
}
