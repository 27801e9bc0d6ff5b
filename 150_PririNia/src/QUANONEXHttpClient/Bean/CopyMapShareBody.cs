/*
 * Request body that names the kind of resource being shared, sent under the JSON key
 * "share_scene".
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapShareBody
    {
        /// <summary>
        /// 分享资源的类型
        /// </summary>
        [JsonProperty("share_scene")]
        public string shareSceneType;
    }
}
