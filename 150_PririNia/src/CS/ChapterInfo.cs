/*
 * Chapter record that ModifyChapter sends and that the create, get and subitem calls return;
 * teaching_material maps to teachingMaterial.
 */
using Newtonsoft.Json;

namespace PririNia.CS
{
    public class ChapterInfo
    {
        [JsonProperty("identifier")]
        public string identifier;

        [JsonProperty("parent")]
        public string parent;

        [JsonProperty("teaching_material")]
        public string teachingMaterial;

        [JsonProperty("description")]
        public string description;

        [JsonProperty("title")]
        public string title;

        /// <summary>
        /// Sets only title and description; identifier, parent and teachingMaterial stay null
        /// unless assigned later.
        /// </summary>
        public ChapterInfo(string title, string description)
        {
            this.title = title;
            this.description = description; ;
        }
    }
}
