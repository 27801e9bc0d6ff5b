using System;
using BestHTTP;
using PriviZo.Network.Login.Data;
using PriviZo.Network.Login.Utils;
using UnityEngine;

namespace PriviZo.Network.Login.Register.Sms
{
    /// <summary>
    /// Fetches a picture code (GET {version}/session/{session_id}/identify_code, an image) for a session; with no
    /// session a new one (text-message password reset) is opened first. Success hands on the picture and the session
    /// it was drawn for, whose id goes with the typed code.
    /// </summary>
    public class IdentifyCodeSession : SessionRequest
    {
        public event Action<Texture2D, SessionIDData> onIdentifyCodeGetSuccess;
        public event Action<ErrorData> onIdentifyCodeGetFailed;

        public IdentifyCodeSession(SessionIDData sessionIDData)
        {
            this.sessionIDData = sessionIDData;
        }

        public void GetIdentifyCode()
        {
            if (sessionIDData == null) GetSession(SessionType.SmsFindPwd, LoginModule.Device_id);
            else RequestPicture();
        }

        protected override void GetSessionSuccessCallback(SessionIDData sessionIDData)
        {
            base.GetSessionSuccessCallback(sessionIDData);
            RequestPicture();
        }

        protected override void GetSessionFailedCallback(ErrorData errorData)
        {
            if (onIdentifyCodeGetFailed != null) onIdentifyCodeGetFailed(errorData);
        }

        private void RequestPicture()
        {
            var session = sessionIDData;
            var url = LoginModule.Instance.GetUCVersion() + string.Format(UrlManager.GetUrl(UrlManager.UriType.IdentifyCode), session.session_id);
            var request = new NetworkRequest(LoginModule.Instance.GetUCHost(), url, (r, args) =>
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(r.Response.Data);
                if (onIdentifyCodeGetSuccess != null) onIdentifyCodeGetSuccess(tex, session);
            }, HTTPMethods.Get);
            request.scheme = "https://";
            request.onRequestFinishedError = (r, args) =>
            {
                if (onIdentifyCodeGetFailed != null) onIdentifyCodeGetFailed(ErrorDataReader.Read(r));
            };
            request.Connect();
        }
    }
}
