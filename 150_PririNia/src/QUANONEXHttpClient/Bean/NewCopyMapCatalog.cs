/*
 * Body that gives a copy map catalog its new name under new_name.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class NewCopyMapCatalog
    {
        // 新目录名
        [JsonProperty("new_name")]
        public string newName;
    }
}
