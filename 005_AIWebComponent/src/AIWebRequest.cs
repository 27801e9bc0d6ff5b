/*
 * Sends one question held in requestContent. The answer goes to requestSuccessAction together with
 * the question, errors go to requestFailedAction, and onRequestComplete follows either outcome.
 * With an appid set, the question is posted to the corpus server; a reply typed DRARAREN is
 * reformatted and sent on to the intent server, whose body becomes the answer. Without an appid,
 * the chat server is queried with GET. The callbacks are public fields read when the responses
 * arrive, so they must be set before Request is called.
 */
using UnityEngine;
using System;
using PriviZo.Network;
using LitJson;
namespace AIWebComponent
{
	/// <summary>
	/// 发送参数类
	/// </summary>
	public class AIWebRequest
	{
		public string requestContent;
		/// <summary>
		/// Receives the original question first and the response text second.
		/// </summary>
		public Action<string,string> requestSuccessAction;
		public Action<string> requestFailedAction;
		/// <summary>
		/// Invoked after the success path and after every failure path that goes through
		/// NotifyFailed.
		/// </summary>
		public Action onRequestComplete;

		/// <summary>
		/// 请求数据
		/// </summary>
		public void Request()
		{
			// Without Param nothing is sent and no callback fires, not even onRequestComplete.
			if (AIWebModule.Instance.Param == null)
			{
				Debug.LogError("Please Do AIWebModule.Initialize() before others!");
			}
            else if (!string.IsNullOrEmpty(AIWebModule.Instance.Param.appid))
			{
                // A non-empty appid selects the corpus route, because the corpus path and the
                // intent request both embed appid.
                RequestOnce();
            }
            else
			{
				RequestChatServer();
			}
        }

        /// <summary>
        /// 请求数据。
        /// </summary>
        private void RequestOnce()
        {
            string url = AIWebModule.Instance.Param.GetCorpusUrl();
            string host = AIWebModule.Instance.Param.GetCorpusHost();

            NetworkRequest request = new NetworkRequest(host, url, (resquest, objs) =>
            {
				string response = resquest.Response.DataAsText;
				ServiceType respType;
				try
				{
					// Non-JSON input throws and is reported as a failure. An unrecognised service
					// type comes back as None and takes the direct-return branch below.
					respType = AIWebUtility.GetResponseType(response);
				}
				catch (Exception e)
				{
					NotifyFailed(e.Message);
					return;
				}
				// A DRARAREN reply is forwarded to the intent server, and the callbacks fire when
				// that second request completes; every other service type returns the corpus reply
				// directly.
				if (respType == ServiceType.DRARAREN)
				{
                    RequestIntentServer(response);
                }
                else
                {
                    if (requestSuccessAction != null)
                    {
                        requestSuccessAction(requestContent,resquest.Response.DataAsText);
                    }
                    if (onRequestComplete != null)
                    {
                        onRequestComplete();
                    }
                }
            }, BestHTTP.HTTPMethods.Post);
            // Transport-level errors are reported with this fixed text instead of a response body.
            request.onRequestFinishedError = (rq, objs) => NotifyFailed("No response from corpus server");
            request.scheme = AIWebModule.Instance.Param.GetCommonScheme();
            string auth = AIWebModule.Instance.Param.GetAuthorization(BestHTTP.HTTPMethods.Post, url, host);
            request.Headers.Add("Authorization", auth);
            request.Headers.Add("sdp-app-id", "YOUR_SDP_APP_ID");
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("Content-Type", "application/json");
            JsonData reqJson = new JsonData();
            // A null question is sent as an empty string; LitJson serialization handles quoting of
            // the text.
            reqJson["question"] = requestContent ?? string.Empty;
            string reqString = reqJson.ToJson();
            request.data = reqString;
            request.Connect();
        }

        /// <summary>
        /// 通知请求失败并结束请求
        /// </summary>
        private void NotifyFailed(string message)
        {
            if (requestFailedAction != null)
            {
                requestFailedAction(message);
            }
            if (onRequestComplete != null)
            {
                onRequestComplete();
            }
        }

        /// <summary>
        /// 发送请求意图服务器
        /// </summary>
        /// <param name="data"></param>
		private void RequestIntentServer(string data)
		{
            string host = AIWebModule.Instance.Param.GetIntentHost();
            string url = AIWebModule.Instance.Param.GetIntentUrl();
            NetworkRequest request = new NetworkRequest(host, url, (rq, obj) =>
			{
				if (requestSuccessAction != null)
                {
                    requestSuccessAction(requestContent,rq.Response.DataAsText);
                }
                if (onRequestComplete != null)
                {
                    onRequestComplete();
                }
            }, BestHTTP.HTTPMethods.Post);
            // Failures of the second hop are reported separately from corpus failures.
            request.onRequestFinishedError = (rq, obj) => NotifyFailed("No response from intent server");
            string auth = AIWebModule.Instance.Param.GetAuthorization(BestHTTP.HTTPMethods.Post, url, host);
            request.Headers.Add("Authorization", auth);
            request.Headers.Add("sdp-app-id", "YOUR_SDP_APP_ID");
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("Content-Type", "application/json");
            request.scheme = AIWebModule.Instance.Param.GetCommonScheme();
            // The corpus reply is re-serialized with app_id, platform, event_type and
            // event_identity added to its param object.
            string reqString = AIWebUtility.GetFormatedRequest(data, AIWebModule.Instance.Param.appid);
            request.data = reqString;
            request.Connect();
        }
        /// <summary>
        /// 请求 Chat 服务器
        /// </summary>
        private void RequestChatServer()
        {
            string host = AIWebModule.Instance.Param.GetChatHost();
            string url = AIWebModule.Instance.Param.GetChatUrl(requestContent);
            NetworkRequest request = new NetworkRequest(host, url, (rq, objs) =>
            {
                // The body is parsed only when a success listener exists, so without one a
                // malformed body is never reported and only onRequestComplete runs.
                if (requestSuccessAction != null)
				{
					string webData1;
					try
					{
						webData1 = AIWebUtility.GetMessage(rq.Response.DataAsText);
					}
					catch (Exception e)
					{
						NotifyFailed(e.Message);
						return;
					}
					requestSuccessAction(requestContent, webData1);
                }
                if (onRequestComplete != null)
                {
                    onRequestComplete();
                }
            }, BestHTTP.HTTPMethods.Get);
            request.onRequestFinishedError = (rq, objs) => NotifyFailed("No response from chat server");
            // This request always uses https with no auth headers, whatever env is, unlike the
            // corpus and intent requests.
            request.scheme = "https://";
            request.Connect(); 
        }
    }
}
