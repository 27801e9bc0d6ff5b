/*
 * Holds a session string and a path, mapped to and from JSON.
 */
namespace ResClassify
{
    [System.Serializable]
    public class SetAvatarSessionInfo
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "session")] 
        public string session;
        [Newtonsoft.Json.JsonProperty(PropertyName = "path")] 
        public string path;
    }
}
