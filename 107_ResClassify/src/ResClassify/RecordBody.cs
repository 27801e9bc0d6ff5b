/*
 * Body pairing an int player id with a product id, filled by chained setters.
 */
namespace ResClassify
{
    public class RecordBody
    {
        public RecordBody SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }
        /// <summary>
        /// SetId writes productId, which is sent as "productid", the same key SetTagBody uses.
        /// </summary>
        public RecordBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }
        
        [Newtonsoft.Json.JsonProperty(PropertyName = "playerid")]
        public int playerId;
        [Newtonsoft.Json.JsonProperty(PropertyName = "productid")]
        public string productId;
    }
}
