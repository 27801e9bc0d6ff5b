/*
 * One chapter item returned by IChapterApi.GetChapterDetail, with its identifier, title and
 * description strings.
 */
using Newtonsoft.Json;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.CS
{
    public class ChapterDetail
    {
        [JsonProperty("identifier")] public string identifier;
        [JsonProperty("title")] public string title;
        [JsonProperty("description")] public string description;
    }

}
