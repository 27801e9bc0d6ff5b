using System;
using BestHTTP;
using PriviZo.Network.Json;
using PriviZo.Network.Login.Data;
using PriviZo.Network.Login.Register;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Opens a user-centre session (POST {version}/session with its type and the device id) before a call that sends
    /// personal fields ciphered with the session's key; a subclass goes on in GetSessionSuccessCallback.
    /// </summary>
    public abstract class SessionRequest
    {
        protected SessionIDData sessionIDData;

        protected void GetSession(SessionType type, string deviceId)
        {
            var host = LoginModule.Instance.GetUCHost();
            var url = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Session);
            var request = new NetworkRequest(host, url, (r, args) =>
            {
                GetSessionSuccessCallback(JsonConvert.ToObject<SessionIDData>(r.Response.DataAsText));
            }, HTTPMethods.Post);
            LoginTool.AddHeaders(request);
            request.scheme = "https://";
            request.data = "{\"session_type\":" + (int)type + ",\"device_id\":\"" + deviceId + "\"}";
            request.onRequestFinishedError = (r, args) =>
            {
                GetSessionFailedCallback(r.Response == null ? new ErrorData { code = r.State.ToString() } : JsonConvert.ToObject<ErrorData>(r.Response.DataAsText));
            };
            request.Connect();
        }

        protected virtual void GetSessionSuccessCallback(SessionIDData sessionIDData)
        {
            this.sessionIDData = sessionIDData;
        }

        protected virtual void GetSessionFailedCallback(ErrorData errorData)
        {
        }
    }
}
