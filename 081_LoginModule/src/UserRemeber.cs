/*
 * Serializable model of the remember file: a list of entries, with the most recent first, keyed by
 * account, type, device key and area.
 */
using System.Collections.Generic;

namespace LoginModule
{
    [System.Serializable]
    internal class UserRemeber
    {
        /// <summary>
        /// Starts as an empty list, so a fresh instance serializes as an empty Items array.
        /// </summary>
        public List<Item> Items = new List<Item>();

        [System.Serializable]
        public class Item
        {
            public string Account = string.Empty;
            public string MacKey = string.Empty;
            public string Tokens = string.Empty;
            public bool IsRemember;
            public string AccountType = "";
            public string AreaType = string.Empty;
            public string Mac = string.Empty;
            /// <summary>
            /// Text form of a TimeSpan, as written by RememberSetting.SaveItem.
            /// </summary>
            public string TimeSpan = string.Empty;//时差，当前服务器时间-设备时间
        }
    }
}
