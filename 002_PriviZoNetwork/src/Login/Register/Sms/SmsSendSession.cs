using System;
using BestHTTP;
using PriviZo.Network.Json;
using PriviZo.Network.Login.Data;
using PriviZo.Network.Login.Register.Data;
using PriviZo.Network.Login.Utils;

namespace PriviZo.Network.Login.Register.Sms
{
    /// <summary>
    /// Asks the user centre to send a text-message code. When it answers that a picture code is needed
    /// (UC/IDENTIFY_CODE_REQUIRED), a session of the message's kind is opened and handed to onIdentifyCodeNeedSend:
    /// the picture is fetched for it (IdentifyCodeSession) and the send repeated with the typed code and its session_id.
    /// </summary>
    public class SmsSendSession : SessionRequest
    {
        public const string IdentifyCodeRequired = "UC/IDENTIFY_CODE_REQUIRED";

        private readonly SmsesRequestData _requestData;
        private readonly string _languageCode;

        public event Action onSmsSendSuccess;
        public event Action<ErrorData> onSmsSendFailed;
        public event Action<SessionIDData> onIdentifyCodeNeedSend;

        public SmsSendSession(SmsesRequestData reqData, string languageCode = "zh-cn")
        {
            _requestData = reqData;
            _languageCode = languageCode;
        }

        public void SendSms()
        {
            var url = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Smses);
            if (!string.IsNullOrEmpty(_languageCode)) url += "?lang=" + _languageCode;
            var request = new NetworkRequest(LoginModule.Instance.GetUCHost(), url, (r, args) =>
            {
                if (onSmsSendSuccess != null) onSmsSendSuccess();
            }, HTTPMethods.Post);
            LoginTool.AddHeaders(request);
            request.scheme = "https://";
            request.data = JsonConvert.ToJson(_requestData);
            request.onRequestFinishedError = (r, args) =>
            {
                var error = ErrorDataReader.Read(r);
                if (error.code == IdentifyCodeRequired)
                    GetSession(_requestData.opType == SmsSype.Register ? SessionType.Register : SessionType.SmsFindPwd, LoginModule.Device_id);
                else if (onSmsSendFailed != null) onSmsSendFailed(error);
            };
            request.Connect();
        }

        protected override void GetSessionSuccessCallback(SessionIDData sessionIDData)
        {
            base.GetSessionSuccessCallback(sessionIDData);
            if (onIdentifyCodeNeedSend != null) onIdentifyCodeNeedSend(sessionIDData);
        }

        protected override void GetSessionFailedCallback(ErrorData errorData)
        {
            if (onSmsSendFailed != null) onSmsSendFailed(errorData);
        }
    }
}
