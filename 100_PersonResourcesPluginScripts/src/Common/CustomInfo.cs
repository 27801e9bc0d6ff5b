/*
 * Target type for deserializing a book's custom JSON string. DataConvert copies every field of it,
 * unchanged, onto a BookItemInfo. Each field's JSON key matches its field name.
 */
using Newtonsoft.Json;

namespace PersonResourcesPlugin.Scripts.Common
{
    public class CustomInfo
    {
        [JsonProperty("bookSize")]
        public string bookSize;

        [JsonProperty("publish")]
        public string publish;

        [JsonProperty("bookNumber")]
        public string bookNumber;

        [JsonProperty("bookType")]
        public string bookType;

        [JsonProperty("studySpace1")]
        public string studySpace1;

        [JsonProperty("studySpace2")]
        public string studySpace2;

        [JsonProperty("studySpace3")]
        public string studySpace3;

        [JsonProperty("studySpace4")]
        public string studySpace4;

        [JsonProperty("studySpace5")]
        public string studySpace5;
    }
}
