using System;
using BestHTTP;
using Newtonsoft.Json;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.RestClient.HttpEngine
{
    /// <summary>
    /// The business server's BestHTTP engine: a failed request becomes an ErrorMsgInfo whose responseErrorMsgInfo is the
    /// server's JSON error body ({"code":..,"message":..}), or, when there is none, code ACTION/REQUEST_ERROR with the
    /// transport's message.
    /// </summary>
    public class BusinessServiceHttpImpl : BestHttpImpl
    {
        protected override Exception CreateError(HTTPRequest request, string message)
        {
            ResponseErrorMsgInfo response = null;
            string body = request.Response != null ? request.Response.DataAsText : null;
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
                code = request.Response != null ? request.Response.StatusCode.ToString() : "",
                url = request.CurrentUri.ToString(),
                message = message,
                responseErrorMsgInfo = response,
            };
        }
    }
}
