/*
 * Drives a password reset by SMS. The constructor reads the reset organization name once from the
 * current location. OnSendSms then requests a find-password SMS. If the server asks for an image
 * code, the returned session is stored and a code image is fetched, and later sends carry that
 * code and session id. A successful send clears the session, while a failed one fetches a fresh
 * image code before the failure is raised. ResetPassword submits the SMS code and an encrypted new
 * password for the same organization.
 */
using System;
using Autofac;
using PriviZo.Network;
using PriviZo.Network.Login.Register.Data;
using PriviZo.Network.Login.Register.Sms;
using PriviZo.Network.Login.Data;
using UnityEngine.Events;
using BestHTTP;
using PriviZo.Network.Login;
using RallaTor.Scripts.Location;
using PriviZo.Network.UC;


namespace RallaTor.Register.ViewModel
{
    public class SmsResetPassword
    {
        /// <summary>
        /// Stays null when the current location or its reset-password organization is missing, and
        /// requests are then built with a null org name.
        /// </summary>
        private string _orgName;
        private SessionIDData _sessionIDData;
        public event Action onSendSmsSuccess;
        public event Action<ErrorData> onSendSmsFailed;

        public SmsResetPassword()
        {
            this.Initialize();
        }

        void Initialize()
        {
            LocationManager locationManager = Autofac.DependencyInjection.Container.Resolve<LocationManager>();
            if (locationManager.CurrLocation != null && locationManager.CurrLocation.ResetPasswordOrganization != null)
            {
                this._orgName = locationManager.CurrLocation.ResetPasswordOrganization.org_name;
            }
        }

        public virtual void OnSendSms(string mobile, string countryCode, string identifyCode="")
        {
            var req = new SmsesRequestData{ mobile = mobile, opType = SmsSype.FindPassword,org_name = _orgName ,
                                            country_code = countryCode};
            // The identify code and session id are attached only after OnNeedGetIdentifyCode has
            // stored a session; until then the identifyCode argument is ignored.
            if (this._sessionIDData != null)
            {
                req.identify_code = identifyCode;
                req.session_id = this._sessionIDData.session_id;
            }
            var session = new SmsSendSession(req, "");
            session.onSmsSendSuccess += this.OnSmsSendSuccess;
            session.onSmsSendFailed += this.OnSmsSendFailed;
            session.onIdentifyCodeNeedSend += this.OnNeedGetIdentifyCode;

            session.SendSms(); 
        }

        public virtual void OnRefreshIdentifyCode()
        {
            // Passes the currently stored session, which is null if the server has not yet asked
            // for an image code.
            var session = new IdentifyCodeSession(_sessionIDData);
            session.onIdentifyCodeGetSuccess += this.OnIdentifyCodeGetSuccess;
            session.onIdentifyCodeGetFailed += this.OnIdentifyCodeGetFailed;
            session.GetIdentifyCode();
        }

        public virtual void OnSmsSendSuccess()
        {
            // Clearing the session makes the next send start without an identify code or session
            // id.
            this._sessionIDData = null;
            this.onSendSmsSuccess?.Invoke();
        }

        public virtual void OnSmsSendFailed(ErrorData errorData)
        {
            // A new image code is requested before the failure is reported, so the code just used
            // is replaced.
            this.OnRefreshIdentifyCode();
            this.onSendSmsFailed?.Invoke(errorData);
        }

        public virtual void OnNeedGetIdentifyCode(SessionIDData sessionIDData)
        {
            this._sessionIDData = sessionIDData;
            this.OnRefreshIdentifyCode();
        }

        public virtual void OnIdentifyCodeGetSuccess(UnityEngine.Texture2D tex2D,SessionIDData sessionIDData)
        {
            // Keeps only the session that came with the new image; the texture itself is not
            // stored here.
            this._sessionIDData = sessionIDData;
        }
        public virtual void OnIdentifyCodeGetFailed(ErrorData errorData)
        {
        }

        public void ResetPassword(string mobile, string mobile_code, string password,
                                 UnityAction<HTTPRequest, object[]> callback = null, // 成功回调
                                 UnityAction<HTTPRequest, object[]> errorCallback = null) // 失败回调
        {
            var req = new ResetPasswordRequestData();
            req.mobile = mobile;
            req.mobile_code =  mobile_code;
            // The plain password is encrypted by LoginTool before sending, and mobile_code is the
            // code received by SMS.
            req.new_password = LoginTool.EncryptPassword(password);
            req.org_name = this._orgName;
            ResetPasswordRequest.ChangePassword(req,callback,errorCallback);
        }
    }
}
