/*
 * Response item that carries a resource's share QR code, read from the JSON key "share_code".
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapShareItem
    {
        /// <summary>
        /// 分享资源的二维码
        /// </summary>
        [JsonProperty("share_code")]
        public string shareCode;
    }
}
