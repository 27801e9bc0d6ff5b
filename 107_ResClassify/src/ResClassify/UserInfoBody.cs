/*
 * Body holding only a nickname under "nick_name".
 */
namespace ResClassify
{
    [System.Serializable]
    public class UserInfoBody
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "nick_name")] 
        public string nickName;
    }
}
