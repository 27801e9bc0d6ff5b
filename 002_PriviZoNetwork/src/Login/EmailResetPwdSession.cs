/*
 * Asks the UC server to email a password-reset code, in two steps. Start requests a session of
 * type EmailFindPwd. When the base SessionRequest reports success, the override builds a request
 * whose identifying fields are encrypted under the session key and sends it as an HTTPS PUT. The
 * outcome reaches subscribers through onSuccess or onFailed, so attach handlers before calling
 * Start so that no result is missed.
 */
#region

using System;
using BestHTTP;
using PriviZo.Network.Json;
using PriviZo.Network.Login.Data;
using PriviZo.Network.Login.Register;
using UnityEngine.Events;

#endregion

namespace PriviZo.Network.Login
{
    public class EmailResetPwdSession : SessionRequest
    {
        private EmailSendReqPwdCodeDto _requestData;
        private string _languageCode;

        public EmailResetPwdSession(EmailSendReqPwdCodeDto reqData, string languageCode = "zh-cn")
        {
            _requestData = reqData;
            _languageCode = languageCode;
        }

        public event Action onSuccess;
        public event Action<ErrorData> onFailed;

        public void Start()
        {
            GetSession(SessionType.EmailFindPwd, LoginModule.Device_id);
        }

        protected override void GetSessionSuccessCallback(SessionIDData sessionIDData)
        {
            base.GetSessionSuccessCallback(sessionIDData);
            var requestData = GetRequestData(_requestData, sessionIDData);
            StartRequest(requestData);
        }

        private void StartRequest(EmailSendReqPwdCodeDto requestData)
        {
            var host = LoginModule.Instance.GetUCHost();
            var url = LoginModule.Instance.GetUCVersion();
            // The URL is the UC version prefix followed by the reset-code path, with the language
            // code (for example "zh-cn") substituted into its placeholder.
            url += string.Format(UrlManager.GetUrl(UrlManager.UriType.EmailSendResetPwdCode), _languageCode);
            var request = new NetworkRequest(host, url, OnRequestSuccess, HTTPMethods.Put);
            LoginTool.AddHeaders(request);
            request.scheme = "https://";
            if (requestData != null)
            {
                request.data = JsonConvert.ToJson(requestData);
            }

            request.onRequestFinishedError += OnRequestFailed;
            request.Connect(this);
        }

        private void OnRequestSuccess(HTTPRequest request, object[] args)
        {
            if(onSuccess != null)
                onSuccess();
        }

        private void OnRequestFailed(HTTPRequest request, object[] args)
        {
            // Parses the server's error body into ErrorData before notifying. This reads
            // request.Response, so it relies on a response having arrived.
            var errData = JsonConvert.ToObject<ErrorData>(request.Response.DataAsText);
            if (onFailed != null)
                onFailed(errData);
        }


        /// <summary>
        /// Copies sourceData into a new DTO rather than changing the caller's object. email,
        /// user_id and auth_id are DES-encrypted with the session key only when non-empty, so
        /// absent ones stay null. org_name, cipher_strength and reset_uri pass through unchanged,
        /// session_id ties the request to the session, and email_code is always sent as null.
        /// </summary>
        private EmailSendReqPwdCodeDto GetRequestData(EmailSendReqPwdCodeDto sourceData,
            SessionIDData sessionIDData)
        {
            var dto = new EmailSendReqPwdCodeDto();
            if (!string.IsNullOrEmpty(sourceData.email))
            {
                dto.email = MathMethods.EncryptDES(sourceData.email, sessionIDData.session_key);
            }
            if (!string.IsNullOrEmpty(sourceData.user_id))
            {
                dto.user_id = MathMethods.EncryptDES(sourceData.user_id, sessionIDData.session_key);
            }
            if (!string.IsNullOrEmpty(sourceData.auth_id))
            {
                dto.auth_id = MathMethods.EncryptDES(sourceData.auth_id, sessionIDData.session_key);
            }
            dto.session_id = sessionIDData.session_id;
            dto.org_name = sourceData.org_name;
            dto.cipher_strength = sourceData.cipher_strength;
            dto.reset_uri = sourceData.reset_uri;
            dto.email_code = null;

            return dto;
        }
    }

    public class EmailSendReqPwdCodeDto
    {
        public string email;
        public string user_id;
        public string session_id;
        public string org_name;
        public int cipher_strength;
        public string reset_uri;
        public string email_code;
        public string auth_id;
    }
}
