/*
 * Request body pairing an app id with a new name. Both start as empty strings until the chained
 * setters fill them.
 */
namespace ResClassify
{
    public class LobbyRenameBody
    {
        /// <summary>
        /// Named SetId, but it writes appId, which is sent as "app_id".
        /// </summary>
        public LobbyRenameBody SetId(string appId)
        {
            this.appId = appId;
            return this;
        }

        public LobbyRenameBody SetNewName(string newName)
        {
            this.newName = newName;
            return this;
        }
        [Newtonsoft.Json.JsonProperty(PropertyName = "app_id")]
        public string appId = string.Empty;
        [Newtonsoft.Json.JsonProperty(PropertyName = "new_name")]
        public string newName = string.Empty;
        
    }
}
