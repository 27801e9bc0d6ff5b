/*
 * Request body tying a tag value to a product through chained setters.
 */
using Newtonsoft.Json;

namespace ResClassify
{
    [System.Serializable]
    public class SetTagBody
    {
        public SetTagBody SetTag(string tag)
        {
            this.tag = tag;
            return this;
        }

        public SetTagBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }
        [JsonProperty("productid")] 
        public string productId;
        /// <summary>
        /// A single string under "tags", while LobbyTagsItem reads that key as an array.
        /// </summary>
        [JsonProperty("tags")] 
        public string tag;
    }
}
