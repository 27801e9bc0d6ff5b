/*
 * Carries one author name that Newtonsoft.Json reads and writes under the key "author"; the
 * constructor sets it.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapAuthorBean
    {
        [JsonProperty("author")]
        public string author;

        public CopyMapAuthorBean(string author)
        {
            this.author = author;
        }
    }
}
