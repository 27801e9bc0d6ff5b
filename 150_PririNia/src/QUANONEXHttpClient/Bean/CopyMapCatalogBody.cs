/*
 * Holds one name string, which Newtonsoft.Json writes to and reads from the JSON key "name".
 */
using System;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Bean
{
	[Serializable]
	public class CopyMapCatalogBody
	{
		[JsonProperty("name")]
		public string name;
		
		public CopyMapCatalogBody(string name) 
		{ 
			this.name = name;
		}
	}
}
