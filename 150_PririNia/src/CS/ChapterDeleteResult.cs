/*
 * Reply to a chapter delete, holding the process state and code as strings.
 */
using Newtonsoft.Json;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.CS
{
    public class ChapterDeleteResult
    {
        [JsonProperty("process_state")] public string processState;
        [JsonProperty("process_code")] public string processCode;
    }
}
