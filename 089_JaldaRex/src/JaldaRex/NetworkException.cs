/*
 * Records the final state of a BestHTTP request in a shared singleton and reacts to failures:
 * errors raise a NetworkError event through EventMgr, while aborts and the two timeout kinds are
 * written to the Unity log. Callers pass a request to CatchException and may then read Result.
 */
using TempAPPCommon;
using UnityEngine;
using System;

using BestHTTP;
namespace JaldaRex
{
    public class NetworkException
    {
        static NetworkException _instance;
        public static NetworkException Instance
        {
            get
            {
                // Created lazily on first access, so every caller reads the same instance and the
                // same Result.
                if (_instance == null)
                {
                    _instance = new NetworkException();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Holds the last handled state; a request in any state not matched by the switch leaves
        /// the previous value unchanged.
        /// </summary>
        HTTPRequestStates _result;
        public HTTPRequestStates Result { get { return _result; } }

        /// <summary>
        /// 异常捕获加处理函数
        /// </summary>
        public void CatchException(HTTPRequest orgRequest, HTTPResponse response)
        {
            switch (orgRequest.State)
            {
                case HTTPRequestStates.Finished:
                    _result = orgRequest.State;
                    break;
                case HTTPRequestStates.Error:
                    string err = "## Unity Output DevUser ## Request Finished with Error! ";
                    _result = orgRequest.State;

                    if (orgRequest.Exception != null)
                    {
                        err += (orgRequest.Exception.Message + "\n" + orgRequest.Exception.StackTrace);
                    }

                    // Only the Error case notifies listeners; aborts and timeouts are just logged.
                    EventMgr.Dispatch(EventTypeDef.NetworkError);
                    break;
                case HTTPRequestStates.Aborted:
                    _result = orgRequest.State;
                    Debug.Log("## Unity Output DevUser ## CatchException Request Aborted!");
                    break;

                case HTTPRequestStates.ConnectionTimedOut:
                    _result = orgRequest.State;
                    Debug.Log("## Unity Output DevUser ## CatchException Connection Timed Out!");
                    break;

                case HTTPRequestStates.TimedOut:
                    _result = orgRequest.State;
                    Debug.Log("## Unity Output DevUser ## CatchException Processing the request Timed Out!");
                    break;
            }
        }
    }

}
