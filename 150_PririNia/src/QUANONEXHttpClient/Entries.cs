using System.Collections.Generic;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient
{
    /// <summary>A page of a list from the business server (theme packs, personal store, storefront, copymaps...).</summary>
    public class BusinessEntry<T>
    {
        [JsonProperty("limit")]
        public string limit;

        [JsonProperty("total_count")]
        public int total;

        [JsonProperty("item_count")]
        public int itemCount;

        [JsonProperty("items")]
        public List<T> items;
    }

    /// <summary>A page of a list from the resource service (v0.6 categories, assets, chapters).</summary>
    public class BaseEntry<T>
    {
        [JsonProperty("limit")]
        public string limit;

        [JsonProperty("total")]
        public int total;

        [JsonProperty("items")]
        public List<T> items;
    }

    /// <summary>Lazy process-wide instance of T, made on first access.</summary>
    public class ISingleton<T> where T : new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = new T();
                return instance;
            }
        }
    }

    /// <summary>One resource of a batch query (/v1.0/general/resources/_batch).</summary>
    public class GeneralResItem
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("title")]
        public string title;

        [JsonProperty("format_type")]
        public string formatType;

        [JsonProperty("cover")]
        public string cover;
    }
}
