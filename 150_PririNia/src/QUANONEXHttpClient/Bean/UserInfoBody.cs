/*
 * Body holding only the user's nick name, sent as nick_name.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class UserInfoBody
    {
        [JsonProperty("nick_name")]
        public string nickName;

    }
}
