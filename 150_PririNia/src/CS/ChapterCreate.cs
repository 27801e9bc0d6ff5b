/*
 * Request body for creating a chapter, which IChapterApi.CreateChapter posts. Each of the five
 * string fields is written under the JSON key named in its JsonProperty.
 */
using Newtonsoft.Json;

namespace PririNia.CS
{
    public class ChapterCreate
    {
        [JsonProperty("title")]
        public string title;

        [JsonProperty("description")]
        public string description;

        [JsonProperty("parent")]
        public string parent;

        [JsonProperty("target")]
        public string target;

        [JsonProperty("direction")]
        public string direction;


        /// <summary>
        /// There is no parameterless constructor, so every caller supplies all five values, and
        /// null is accepted.
        /// </summary>
        public ChapterCreate(string title, string description, string parent, string target, string direction)
        {
            this.title = title;
            this.description = description;
            this.parent = parent;
            this.target = target;
            this.direction = direction;
        }
    }
}
