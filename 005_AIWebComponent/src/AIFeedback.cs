/*
 * Posts a feedback record built from intent, answer and items to the feedback host and reports the
 * outcome through a bool callback. A five-second UniRx timer reports false if no response has
 * arrived by then. The response handler disposes that timer and reports true only when the JSON
 * "result" field equals "success".
 */
using UnityEngine;
using PriviZo.Network;
using System;
using UniRx;
using LitJson;
namespace AIWebComponent
{
    /// <summary>
    /// 日志信息
    /// </summary>
    public class AIFeedback
    {
        /// <summary>
        /// 发送日志信息
        /// </summary>
        /// <param name="intent"></param>
        /// <param name="answer"></param>
        /// <param name="items"></param>
        /// <param name="callback"></param>
        public void CreateFeedback(string intent, string answer, string items, Action<bool> callback)
        {
            string url = AIWebModule.Instance.Param.GetFeedbackUrl();
            string host = AIWebModule.Instance.Param.GetFeedbackHost();
            IDisposable timeOutTask =
                Observable.Timer(TimeSpan.FromSeconds(5f)).
                          Subscribe(_ =>
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
            );

            NetworkRequest request = new NetworkRequest(host, url, (resquest, objs) =>
                {
                    string response = resquest.Response.DataAsText;
                    // Disposing the timer here stops the timeout from reporting false once a
                    // response has arrived within five seconds.
                    timeOutTask.Dispose();
                    bool rc = false;
                    JsonData jsonData = JsonMapper.ToObject(response);
                    // rc stays false for a missing key or any other value, so {"result":"fail"}
                    // reports false.
                    if (jsonData != null && jsonData.ContainsKey("result"))
                    {
                        if (jsonData["result"].ToString() == "success")
                        {
                            rc = true;
                        }
                    }
                    if (callback != null)
                    {
                        callback(rc);
                    }
                }, BestHTTP.HTTPMethods.Post);
            request.scheme = AIWebModule.Instance.Param.GetFeedbackScheme();
            string auth = AIWebModule.Instance.Param.GetAuthorization(BestHTTP.HTTPMethods.Post, url, host);
            request.Headers.Add("Authorization", auth);
            request.Headers.Add("sdp-app-id", "YOUR_SDP_APP_ID");
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("Content-Type", "application/json");
            // intent and answer are placed inside quotes as given and items is placed unquoted, so
            // items must already be a JSON value such as [] and the two strings must not contain
            // double quotes.
            string reqeustMessage = AIWebModule.Instance.Param.BuildFeedbackMessage(intent, answer, items);
            request.data = reqeustMessage;
            Debug.LogError("Feedback:" + reqeustMessage);
            request.Connect();
        }
    }
}
