/*
 * Holds a catalog id and name read from the JSON keys "catalog_id" and "name", together with a
 * node mode for the category.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapCategoryBean
    {
        /// <summary>
        /// 分类Id
        /// </summary>
        [JsonProperty("catalog_id")]        
        public string categoryId;

        /// <summary>
        /// 分类名称
        /// </summary>
        [JsonProperty("name")]
        public string categoryName;

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft.Json maps this public field by its own name.
        /// </summary>
        public CategoryNodeMode categoryNodeMode;
    }
}
