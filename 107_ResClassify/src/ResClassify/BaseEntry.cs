/*
 * Generic page wrapper that Json.NET fills from a paged list response. JSON keys map to fields
 * through JsonProperty, and items holds the entries of type T.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ResClassify
{    
    public class BaseEntry<T>
    {
        //当前分页数
        [JsonProperty("limit")]
        public string limit;

        //总数
        [JsonProperty("total_count")]
        public int total;

        [JsonProperty("item_count")]
        public int itemCount;

        //当前请求列表
        [JsonProperty("items")]
        public List<T> items;

        public List<T> GetItem()
        {
            return items;
        }
    }
}
