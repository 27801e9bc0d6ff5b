/*
 * Changes a logged-in user's password. The data class encrypts both passwords through LoginTool
 * when it is constructed, and the request serializes it to JSON and sends an authenticated HTTPS
 * PUT to the user's change-password path. The caller gets the raw HTTPRequest through
 * onRequestFinishedFinal and must inspect the response itself.
 */
using System;
using BestHTTP;
using PriviZo.Network.Json;
using PriviZo.Network.Login;

using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network.UC
{
    public class ChangePasswordRequestData
    {
        public string old_password;
        public string new_password;

		public ChangePasswordRequestData(string oldPassword, string newPassword)
		{
            old_password = LoginTool.EncryptPassword(oldPassword);
            new_password = LoginTool.EncryptPassword(newPassword);
		}
    }
    public class ChangePasswordResponseData
    {
        public string user_id;
        public string access_token;
        public string expires_at;
        public string refresh_token;
        public string mac_key;
        public string mac_algorithm;
        public string server_time;

    }

	public class ChangePasswordRequest
	{
       
		public static void ChangePassword(ChangePasswordRequestData data, LoginData loginData, UnityAction<HTTPRequest> callback = null)
		{
            ChangePassword(JsonConvert.ToJson(data), loginData, callback);
		}

        /// <summary>
        /// Takes an already serialized body, so a string passed here is sent as is, without the
        /// encryption the data class applies.
        /// </summary>
        public static void ChangePassword(string data, LoginData loginData, UnityAction<HTTPRequest> callback = null)
        {
            string host = LoginModule.Instance.GetUCHost();
            string url = LoginModule.Instance.GetUCVersion() + string.Format(UrlManager.GetUrl(UrlManager.UriType.ChangePassword), loginData.user_id);

            var request = new NetworkRequest(host, url, null, HTTPMethods.Put);
            request.data = data;
			request.onRequestFinishedFinal = (HTTPRequest a, object[] b) => {
                if (callback != null)
                {
                    callback(a);
                }
            };

            // The Authorization value is built from loginData together with the same method, url
            // and host used for the request.
            var authorization = LoginModule.Instance.GetLoginSHeader(loginData, HTTPMethods.Put, url, host);
            request.Headers.Add("Authorization", authorization);
            request.Headers.Add("Content-Type", "application/json");
            request.scheme = "https://";

            request.Connect();
        }
	}
}
