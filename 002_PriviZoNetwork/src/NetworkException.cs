/*
 * A process-wide singleton that sorts a finished BestHTTP request by its state. It records the
 * state in Result, raises ONetworkError on an error state, and logs aborts and time-outs. Result
 * holds only the state of the latest request passed in, so readers should check it right after
 * CatchException.
 */
using System;
using BestHTTP;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network
{
	class NetworkException
	{
		/// <summary>
		/// Double-checked locking: the lock is taken only while the instance is still null, so
		/// later reads skip it.
		/// </summary>
		public static NetworkException Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (locker)
					{
						if (_instance == null)
						{
							_instance = new NetworkException();
						}
					}
				}
				return _instance;
			}
		}
		private static NetworkException _instance = null;
		static object locker = new object();

		HTTPRequestStates _result;
		public HTTPRequestStates Result { get { return _result; } }
		public UnityAction ONetworkError;

		/// <summary>
		/// Only orgRequest.State decides the branch. Any state without a case leaves Result at its
		/// previous value.
		/// </summary>
		public void CatchException(HTTPRequest orgRequest, HTTPResponse response)
		{
			var httpRequestStates = orgRequest.State;
			switch (httpRequestStates)
			{
				case HTTPRequestStates.Finished:
					{
						//请求完成,没有错误
						_result = orgRequest.State;
					}
					break;
				case HTTPRequestStates.Error:
					{
						_result = orgRequest.State;

						string msg = "## Unity Output Dev01 ## Request Finished with Error! ";

						if (orgRequest.Exception != null)
						{
							msg += orgRequest.Exception.Message + "\n" + orgRequest.Exception.StackTrace;
						}
						if (ONetworkError != null)
						{
							ONetworkError();
						}
					}
					break;
				case HTTPRequestStates.Aborted:
					{
						_result = orgRequest.State;
						Debug.Log("## Unity Output Dev01 ## CatchException Request Aborted!");
					}
					break;
				case HTTPRequestStates.ConnectionTimedOut:
					{
						_result = orgRequest.State;
						Debug.Log("## Unity Output Dev01 ## CatchException Connection Timed Out!");
					}
					break;
				case HTTPRequestStates.TimedOut:
					{
						_result = orgRequest.State;
						Debug.Log("## Unity Output Dev01 ## CatchException Processing the request Timed Out!");
					}
					break;
			}
		}
	}
}
