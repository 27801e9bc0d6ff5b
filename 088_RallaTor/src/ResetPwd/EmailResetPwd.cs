/*
 * Sends a password-reset email. SendEmail copies the caller's data into a request, adding the
 * organization name from the current location and a language code. It then starts an
 * EmailResetPwdSession and relays that session's success or failure through this class's own
 * onSuccess and onFailed events.
 */
using System;
using Autofac;
using PriviZo.Network.Login;
using RallaTor.Scripts.Config;
using RallaTor.Scripts.Location;
using RallaTor.Scripts.Data;
using PriviZo.Network.UC;
using PriviZo.Network;
using PriviZo.Network.Login.Utils;


namespace RallaTor.ResetPwd
{
    public class EmailResetPwd
    {
        public struct EmailResetPwdReqData
        {
            public string email;
            public string user_id;
            public int cipher_strength;
            public string reset_uri;
        }

        public event Action onSuccess;
        public event Action<ErrorData> onFailed;

        public void SendEmail(EmailResetPwdReqData reqData)
        {
            var req = new EmailSendReqPwdCodeDto()
            {
                email = reqData.email,
                reset_uri = reqData.reset_uri,
                org_name = GetOrgName(),
                cipher_strength = reqData.cipher_strength,
            };

            // The same user id fills both auth_id and user_id.
            req.auth_id = req.user_id = reqData.user_id;

            var session = new EmailResetPwdSession(req,GetLangCode());

            session.onSuccess += ReqSuccess;
            session.onFailed += ReqFailed;

            session.Start();
        }


        private void ReqSuccess()
        {
            onSuccess?.Invoke();
        }

        private void ReqFailed(ErrorData errorData)
        {
            onFailed?.Invoke(errorData);
        }

        private string GetOrgName()
        {
            LocationManager locationManager = Autofac.DependencyInjection.Container.Resolve<LocationManager>();

            // A missing current location or missing organization config both lead to a null org
            // name.
            var orongInfo = locationManager.CurrLocation?.OrganizationConfig;

            if (orongInfo != null) {
                return orongInfo.org_name;
            } else 
            {
                // 如果是空的直接返回null
                return null;
            }
        }

        private string GetLangCode() {
            LanguageManager langManager = Autofac.DependencyInjection.Container.Resolve<LanguageManager>();
            var langCode = langManager.GetLanguageCode();

            // Only the exact string "en-us" maps to "en"; every other code falls back to "zh-cn",
            // so "en-gb", for example, gives "zh-cn".
            if (langCode == "en-us")
            {
                return "en";
            }
            else 
            {
                return "zh-cn";
            }
        }

    }
}
