/*
 * Sends an online heartbeat to the MMO server over HTTP. Init must run first to store the server
 * address and port, which SendOnlineBeat combines into a POST to a fixed path. The request body is
 * a JSON object with the player and product ids. When the response arrives, HttpError turns it
 * into an error message, and the callback gets either that message or the response text.
 */
using System;
using System.Text;
using BestHTTP;
using LitJson;
using quadalia.Log;

namespace quadalia.HttpClicent
{
	internal class ServerApi
	{
		string _mmoServerIp;
		int _mmoServerPort;
		static ServerApi _instance;

		public static ServerApi Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ServerApi();
				}
				return _instance;
			}

		}

		public void Init(string mmoServerIp, int mmoServerPort)
		{
			_mmoServerIp = mmoServerIp;
			_mmoServerPort = mmoServerPort;
		}

		public void SendOnlineBeat(int playerId, string productId, Action<bool, string> loadFinished)
		{
			// Only the address is checked, so calling before Init fails at once through the
			// callback and no request is made.
			if (string.IsNullOrEmpty(_mmoServerIp))
			{
				loadFinished(false, "请先进行初始化");
				return;
			}
			
			var uri = new Uri(string.Format("http://{0}:{1}/api/product/stat/actions/online", _mmoServerIp, _mmoServerPort));
			LogMgr.Instance.DebugLog("----------------------------------- SendOnlineBeat url : " + uri.AbsoluteUri);
			var request = new HTTPRequest(uri, HTTPMethods.Post, (sendData, reponseData) =>
			{
				// An empty message from HttpError counts as success, and the callback then
				// receives the raw response body.
				string msg = HttpError(sendData);
				if (!string.IsNullOrEmpty(msg))
				{
					loadFinished(false, msg);
					return;
				}

				loadFinished(true, reponseData.DataAsText);
			});


			JsonData jd = JsonData.CreateEmptyObj();
			jd.Add("playerid", playerId);
			jd.Add("productid", productId);
			request.RawData = System.Text.Encoding.UTF8.GetBytes(jd.ToJson());
			LogMgr.Instance.DebugLog("----------------------------------- SendOnlineBeat jd : " + jd.ToJson());
			request.AddHeader("Content-Type", "application/json");
			request.Send();
		}

		string HttpError(HTTPRequest request)
		{
			string err = string.Empty;
			// No response at all means the request never completed, so the exception text is used
			// when there is one, otherwise a generic message, both with the URI appended.
			if (request.Response == null)
			{
				if (request.Exception != null)
				{
					err = request.Exception.Message + ", url:" + request.CurrentUri;
				}
				else
				{
					err = "service error, url:" + request.CurrentUri;
				}
			}
			else if (!request.Response.IsSuccess && !String.IsNullOrEmpty(request.Response.DataAsText))
			{
				// An unsuccessful response with an empty body leaves err empty, so the caller
				// handles it the same way as success.
				err = request.Response.DataAsText;
			}

			if (!string.IsNullOrEmpty(err))
			{
				LogMgr.Instance.DebugError("HttpError!!! , Msg:" + err);
			}

			return err;
		}
	}
}
