/*
 * Gets a register ID from the conference host, then polls that ID's push-event path once per
 * second and hands each parsed message to the registered listeners. Start sends the register
 * request and checks every frame until request_id is set, then starts the one-second interval. The
 * polling response handler restarts the whole cycle (Dispose, then Start) when the parser reports
 * the register ID as not found. request_id is the state shared by the register callback, the
 * polling URL and Dispose.
 */
using UnityEngine;
using UniRx;
using System;
using PriviZo.Network;

namespace AIWebComponent
{
    /// <summary>
    /// 系统与设备之间通信的Event.
    /// </summary>
    public class AIConferencePolling:IDisposable
    {
        /// <summary>
        /// EventPushInfo里,RegisterID找不到.
        /// </summary>
        public static string ERR_NOTFOUND = "AI_PUSH_EVENT_REGISTER_NOT_FOUND";
        /// <summary>
        /// register ID
        /// </summary>
        private string request_id = null;
        /// <summary>
        /// 句柄.
        /// </summary>
        private System.IDisposable pollingTask;
        /// <summary>
        /// log
        /// </summary>
        public event System.Action<string> onPollingLog;
        /// <summary>
        /// 返回Polling Message.
        /// </summary>
        private event System.Action<string> onPollingEvent;
        /// <summary>
        /// Polling开始.
        /// </summary>
        public void Start()
        {
            RequestRegisterID();
           // First completes on the first frame after the register callback fills request_id, so
           // StartPolling runs once for each Start call. Dispose resets request_id to empty, so
           // after a restart this waits for the new ID instead of reusing the old one.
           Observable.EveryUpdate().First((_) => !string.IsNullOrEmpty(request_id)).Subscribe(x => StartPolling());
        }
        /// <summary>
        /// 注册Message返回事件.
        /// </summary>
        /// <param name="listener"></param>
        public void RegisterEventListener(System.Action<string> listener)
        {
            onPollingEvent += listener;
        }
        /// <summary>
        /// 解除Message返回事件.
        /// </summary>
        /// <param name="listener"></param>
        public void RemoveEventListener(System.Action<string> listener)
        {
            onPollingEvent -= listener;
        }
        /// <summary>
        /// 注册日志事件.
        /// </summary>
        /// <param name="logListener"></param>
        public void RegisterLogEvent(System.Action<string> logListener)
        {
            onPollingLog += logListener;
        }
        /// <summary>
        ///  获取register ID.
        /// </summary>
        private void RequestRegisterID()
        {
            string host = AIWebModule.Instance.Param.GetConferenceHost();
            string url = AIWebModule.Instance.Param.GetConferenceRegisterIDUrl();
            string appid = AIWebModule.Instance.Param.GetConferenceSDPID();
            NetworkRequest request = new NetworkRequest(host, url, (rq, objs) =>
                {
                    // If the body has no register_id key, GetRegisterIDFromData returns the raw
                    // body. That text is still non-empty, so it also releases the wait in Start.
                    request_id = AIWebUtility.GetRegisterIDFromData(rq.Response.DataAsText);
                }, BestHTTP.HTTPMethods.Get);
            // The signature covers GET, this url and this host, so it has to be built from the
            // same values the request uses.
            string auth = AIWebModule.Instance.Param.GetAuthorization(BestHTTP.HTTPMethods.Get, url, host);
            request.Headers.Add("Authorization", auth);
            request.Headers.Add("sdp-app-id", appid);
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("Content-Type", "application/json");
            request.scheme = AIWebModule.Instance.Param.GetConferenceScheme();
            request.Connect();
        }
        /// <summary>
        /// Polling PushMessage.
        /// </summary>
        private void StartPolling()
        {
            if (onPollingLog != null) 
            {
                onPollingLog("AIConferencePolling :: StartPolling: Get registerID:" + request_id);
            }
            // Disposing the old interval before assigning a new one keeps a single one-second poll
            // running if StartPolling is reached again.
            if (pollingTask != null)
                pollingTask.Dispose();
            pollingTask =
                Observable.Interval (TimeSpan.FromSeconds (1f))
                    .Subscribe ((_) => 
                        {
                            // Each tick sends a new request without waiting for the previous one,
                            // so responses can overlap when the server needs more than a second.
                            RequestPushEvent ();
                        });
            
        }

        /// <summary>
        /// 请求会议系统的协商
        /// </summary>
        private void RequestPushEvent()
        {
            string host = AIWebModule.Instance.Param.GetConferenceHost();
            string url = AIWebModule.Instance.Param.GetPollingEventUrl(request_id);
            string appid = AIWebModule.Instance.Param.GetConferenceSDPID();
            NetworkRequest request = new NetworkRequest(host, url, (rq, objs) =>
                {
                    // The body is parsed only while at least one listener is registered. With no
                    // listener, responses are dropped and the not-found restart below never
                    // happens.
                    if (onPollingEvent != null)
                    {
                        string  message = "";
                        if (AIWebUtility.GetMessageFromEventData(rq.Response.DataAsText,out message))
                        {
                            onPollingEvent(message);
                        }
                        else{
                            // A false result means msg equalled ERR_NOTFOUND. Dispose stops the
                            // interval and clears request_id, then Start requests a fresh ID, and
                            // polling resumes once it arrives.
                            Dispose();
                            Start();
                        }
                    }
                }, BestHTTP.HTTPMethods.Get);
            // The poll request carries only the app id header, with no Authorization header,
            // unlike the register request.
            request.Headers.Add("sdp-app-id", appid);
            request.scheme = AIWebModule.Instance.Param.GetConferenceScheme();
            request.Connect();
        }
            
        /// <summary>
        /// 销毁句柄.
        /// </summary>
        public void Dispose()
        {
            if (pollingTask != null)
                pollingTask.Dispose();
            // Resetting to string.Empty is what makes the wait condition in Start false again.
            request_id = string.Empty;
        }
    }
}
