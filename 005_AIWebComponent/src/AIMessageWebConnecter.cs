/*
 * Wraps a user message in the CONTENT_TEMP JSON template and posts it, with signed headers, to the
 * conference push-events path. The raw response text is passed to the optional callback.
 */
using UnityEngine;
using PriviZo.Network;
using System;

namespace AIWebComponent
{
    /// <summary>
    /// 会议连接Server.
    /// </summary>
    public class AIMessageWebConnecter
    {
        /// <summary>
        /// 发送用户请求
        /// </summary>
        /// <param name="message"></param>
        /// <param name="callback"></param>
        public static void SendMessageToWebServer ( string message, System.Action<string> callback = null )
        {
               // Double quotes are escaped so the text stays inside the template's string value;
               // say "hi" becomes say \"hi\". A null message throws here.
               message = message.Replace("\"", "\\\"");

            // Replace fills in every occurrence of the placeholder, and this template contains it
            // once.
            string _content=  CONTENT_TEMP.Replace("replace_message",message);
            
            string host = AIWebModule.Instance.Param.GetConferenceHost();
            string url = AIWebModule.Instance.Param.GetPushEventUrl();
            string appid = AIWebModule.Instance.Param.GetConferenceSDPID();

            NetworkRequest request = new NetworkRequest(host, url, 
                (rq, objs) =>
            {
                if (callback != null)
                    callback(rq.Response.DataAsText);
                },
                BestHTTP.HTTPMethods.Post);
            string auth = AIWebModule.Instance.Param.GetAuthorization(BestHTTP.HTTPMethods.Post, url, host);
            request.Headers.Add("Authorization", auth);
            request.Headers.Add("sdp-app-id", appid);
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("Content-Type", "application/json");
            request.scheme = AIWebModule.Instance.Param.GetConferenceScheme();
            request.data = _content;
            request.Connect();
        }
        /// <summary>
        /// Only push_event_msg changes between calls; the numeric fields are sent unchanged with
        /// every message.
        /// </summary>
        public static  string CONTENT_TEMP = "{\"push_type\":31,\"push_event_id\":1,\"push_event_msg\":\"replace_message\"}";
    }
}
