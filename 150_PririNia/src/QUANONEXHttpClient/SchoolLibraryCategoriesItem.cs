/*
 * Maps one school library category entry from JSON onto a target code path and a target name, both
 * strings.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient
{
    public class SchoolLibraryCategoriesItem
    {
        [JsonProperty("target_code_path")]
        public string target_code_path;

        [JsonProperty("target_name")]
        public string target_name;
    }
}
