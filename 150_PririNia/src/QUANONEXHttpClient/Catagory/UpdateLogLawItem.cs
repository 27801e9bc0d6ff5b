/*
 * Document entry with a name, a creation time and a file download link; the link read from
 * "file_download_url" is stored in downloadId.
 */
using Newtonsoft.Json;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    public class UpdateLogLawItem
    {
        [JsonProperty("name")]        
        public string name;

        /// <summary>
        /// 资源下载链接
        /// </summary>
        [JsonProperty("file_download_url")]
        public string downloadId;

        [JsonProperty("create_time")]
        public string time;
    }
}
