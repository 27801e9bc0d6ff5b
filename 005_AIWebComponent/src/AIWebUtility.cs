/*
 * Static LitJson helpers that read and rewrite the JSON bodies the request classes exchange. They
 * map the service tag to a ServiceType, wrap a chat answer in NDAI-shaped JSON, add routing fields
 * to an intent request, and pull out register IDs and push-event messages. JsonMapper.ToObject
 * throws on malformed input; AIWebRequest catches this around GetResponseType and GetMessage, and
 * the other callers do not.
 */
using UnityEngine;
using LitJson;
using UniRx;
namespace AIWebComponent
{
    /// <summary>
    /// 工具类.
    /// </summary>
    public class AIWebUtility
    {
        /// <summary>
        ///  请求返回的数据类型
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static ServiceType GetResponseType(string response)
        {
            // Exact, case-sensitive matches: "NDAI" maps to DRARAREN, while "Chat", "KP" and
            // "CustomizeQA" map to their own types. A missing key or any other value gives None.
            ServiceType respType = ServiceType.None;
            string tag = "service";
            JsonData data = JsonMapper.ToObject(response);
            if (data.ContainsKey(tag))
            {
               string  t = data[tag].ToString();
                if (t == "NDAI")
                {
                    respType = ServiceType.DRARAREN;
                }
                else if (t == "Chat")
                {
                    respType = ServiceType.Chat;
                }
                else  if (t == "KP")
                {
                    respType = ServiceType.KP;
                }
                else   if (t == "CustomizeQA")
                {
                    respType = ServiceType.CustomizeQA;
                }
            }

            return respType;
        }

        /// <summary>
        /// 取出返回值里 答案.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetMessage(string data)
        {
            // Without an answer key the input is returned unchanged.
            string message = data;
            JsonData jsonData = JsonMapper.ToObject(data);
            if (jsonData.ContainsKey("answer"))
            {
                string answer = jsonData["answer"].ToString();
                // The answer is concatenated without escaping into the speechText slot. An answer
                // of "Hello" yields "normValue":"Hello" inside a body whose service is "NDAI".
                message = "{\"rc\":0,\"text\":\"\",\"service\":\"NDAI\",\"template\":\"\",\"param\":{\"intent\":\"answer\",\"slots\":[]},\"semantic\":[{\"intent\":\"3D_Character_Speech\",\"slots\":[{\"key\":\"speechText\",\"normValue\":\""+ answer + "\"}]}],\"data\":[],\"answer\":{\"text\":\"\"}}";

            }
            return message;
        }

        /// <summary>
        /// 得到格式化过的请求信息 JSON.
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="appid"></param>
        /// <returns></returns>
        public static string GetFormatedRequest(string resource, string appid)
        {
            string data = resource;
            JsonData jsonData = JsonMapper.ToObject(data);

            string param = "param";
            if (jsonData.ContainsKey(param))
            {
                // app_id, platform and event_type are added to param. event_identity copies
                // param.intent only when that key exists. Without param, the body is just
                // re-serialized.
                jsonData[param].Add("app_id", appid);
                jsonData[param].Add("platform", "Windows");
                jsonData[param].Add("event_type", 1);
                string intent = "intent";
                if (jsonData[param].ContainsKey(intent))
                {
                    jsonData[param].Add("event_identity", jsonData[param][intent].ToString());
                }
            }
            data = jsonData.ToJson();
            return data;
        }

        /// <summary>
        /// 从 register_id 数据中获取Register ID.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetRegisterIDFromData(string data)
        {
            string message = data;
            JsonData jsonData = JsonMapper.ToObject(data);
            // A missing register_id key returns the raw body.
            if (jsonData.ContainsKey("register_id"))
            {
                message = jsonData["register_id"].ToString();
            }
            return message;
        }
        public static bool GetMessageFromEventData(string data,out string msg)
        {
            // rc starts true and turns false only on the not-found marker, so every other shape of
            // body counts as success, even one that leaves msg as "".
            bool rc = true;
            msg = "";
            JsonData jsonData = JsonMapper.ToObject(data);

            if (jsonData.ContainsKey("res"))
            {
                bool res = true;
                // TryParse sets res to false when parsing fails, so a value that is not a boolean
                // skips the msg check and returns true with an empty msg.
                bool.TryParse(jsonData["res"].ToString(), out res);
                if (res && jsonData.ContainsKey("msg"))
                {
                    JsonData messageJson = jsonData["msg"];
                    // {"res":true,"msg":"AI_PUSH_EVENT_REGISTER_NOT_FOUND"} returns false, which
                    // makes AIConferencePolling re-register.
                    if (messageJson != null && messageJson.ToString() == AIConferencePolling.ERR_NOTFOUND)
                    {
                        rc = false;
                    }
                    else if (messageJson != null && messageJson.ContainsKey("push_event_msg"))
                    {
                        // {"res":true,"msg":{"push_event_msg":"hi"}} returns true with msg "hi".
                        msg = messageJson["push_event_msg"].ToString();
                    }
                }
            }

            return rc;
        }
    }
}
