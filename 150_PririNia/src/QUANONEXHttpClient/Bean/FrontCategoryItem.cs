/*
 * Category entry with its id, name, description, icon url, personal space id and parent category
 * id. The parentId value refers to another entry's id.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Bean
{
    public class FrontCategoryItem
    {
        //id
        [JsonProperty("id")]
        public string id;

        //名称
        [JsonProperty("name")]
        public string name;

        //描述
        [JsonProperty("description")]
        public string description;

        //图标
        [JsonProperty("icon")]
        public string iconUrl;

        //父级分类的id
        [JsonProperty("parent_id")]
        public string parentId;

        //个人空间id
        [JsonProperty("dimension_id")]
        public string dimensionId;
    }
}
