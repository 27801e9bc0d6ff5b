/*
 * Resets a forgotten password by mobile number. The data is sent as JSON in an HTTPS PUT to the
 * mobile reset path without setting any headers, and success and error go to separate callbacks.
 */
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.UC
{
    public class ResetPasswordRequestData
    {
        public string mobile;
        public string mobile_code;
        public string new_password;
        public string org_name;
    }

    public class ResetPasswordRequest 
    {

        public static void ChangePassword(ResetPasswordRequestData data, UnityAction<HTTPRequest, object[]> callback = null, UnityAction<HTTPRequest, object[]> errorCallback = null)
        {
            ChangePassword(JsonConvert.ToJson(data), callback, errorCallback);
        }

        /// <summary>
        /// Both callbacks may be null; a null errorCallback means failures reach no handler.
        /// </summary>
        public static void ChangePassword(string data, UnityAction<HTTPRequest, object[]> callback = null, UnityAction<HTTPRequest, object[]> errorCallback = null)
        {
            string url = Login.LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.MobileResetPassword);
            var request = new NetworkRequest(Login.LoginModule.Instance.GetUCHost(), url, callback, HTTPMethods.Put);
            request.data = data;
            request.onRequestFinishedError = errorCallback;
            request.scheme = "https://";
            request.Connect();
        }
    }
}
