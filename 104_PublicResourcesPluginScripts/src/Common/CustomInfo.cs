/*
 * Receives the JSON held in a book's custom string; each JsonProperty maps a lower-case key to a
 * field, and DataConvert copies them into BookItemInfo, renaming some (publisher to publish, isbn
 * to bookNumber).
 */
using Newtonsoft.Json;
namespace PublicResourcesPlugin.Scripts.Common
{
    public class CustomInfo
    {
        [JsonProperty("bookSize")]
        public string bookSize;
        [JsonProperty("publisher")]
        public string publisher;
        [JsonProperty("isbn")]
        public string isbn;
        [JsonProperty("booktype")]
        public string booktype;
        [JsonProperty("studyspace1")]
        public string studyspace1;
        [JsonProperty("studyspace2")]
        public string studyspace2;
        [JsonProperty("studyspace3")]
        public string studyspace3;
        [JsonProperty("studyspace4")]
        public string studyspace4;
        [JsonProperty("studyspace5")]
        public string studyspace5;
    }
}
