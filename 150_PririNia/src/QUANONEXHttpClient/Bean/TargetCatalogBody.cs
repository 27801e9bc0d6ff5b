/*
 * Body naming the destination catalog id under target_catalog_id.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class TargetCatalogBody
    {
        [JsonProperty("target_catalog_id")]
        public string targetCatalogId;

    }
}
