/*
 * Tag dimension entry returned by area lookups, pairing a "tag_dimension_id" value with its
 * "business_key".
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    public class FrontCategoryTagItem
    {
		/// <summary>
		/// 资源标签Id
		/// </summary>
		[JsonProperty("tag_dimension_id")]        
		public string tagId;

		/// <summary>
		/// 项目关键字
		/// </summary>
		[JsonProperty("business_key")]
        public string businessKey;
	}
}
