using System;
using Newtonsoft.Json;
using Retrofit.HttpImpl;
using UnityEngine.Networking;

namespace ResClassify.Adapter
{
    /// <summary>
    /// The services' UnityWebRequest engine; a failed request becomes an ErrorMsgInfo whose responseErrorMsgInfo is the
    /// server's JSON error body ({"code":..,"message":..}), or, when there is none, code ACTION/REQUEST_ERROR with the
    /// transport's message.
    /// </summary>
    public class ResClassifyHttpImpl : UnityWebRequestImpl
    {
        protected override Exception CreateError(UnityWebRequest request, string message)
        {
            ResponseErrorMsgInfo response = null;
            string body = request.downloadHandler != null ? request.downloadHandler.text : null;
            if (!string.IsNullOrEmpty(body))
            {
                try { response = JsonConvert.DeserializeObject<ResponseErrorMsgInfo>(body); }
                catch (JsonException) { }
            }
            if (response == null || string.IsNullOrEmpty(response.code))
            {
                response = new ResponseErrorMsgInfo { code = "ACTION/REQUEST_ERROR", message = message };
            }
            return new ErrorMsgInfo
            {
                code = request.responseCode.ToString(),
                url = request.url,
                message = message,
                responseErrorMsgInfo = response,
            };
        }
    }
}
