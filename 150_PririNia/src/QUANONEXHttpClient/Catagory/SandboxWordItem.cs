/*
 * Result of a sandbox word lookup: the corrected phrase and its id, read from the JSON keys "id"
 * and "tag".
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    public class SandboxWordItem
    {
        /// <summary>
        /// 正确的词组id
        /// </summary>
        [JsonProperty("id")]        
        public string id;

        /// <summary>
        /// 正确的词组
        /// </summary>
        [JsonProperty("tag")]
        public string tag;
    }
}
