/*
 * Keeps process-wide AI web state behind a lazily created singleton. Initialize stores an
 * AIWebParam, or creates a default one, and logs in when that object reports it is needed. The
 * other members then read hosts, app id and credentials from Param. RequestAIWebServer starts chat
 * requests and holds each one in a dictionary until it signals completion. The remaining methods
 * build or open a backend URL, start conference polling and send feedback through helper objects.
 */
using BestHTTP;
using UniRx;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using PriviZo.Network;
using UnityEngine.Events;
using System.Diagnostics;

namespace AIWebComponent
{
    public class AIWebModule
    {
        private AIWebModule() { }

        private static AIWebModule _instance = null;

        private static object locker = new object();

        public static AIWebModule Instance
        {
            get
            {
                // Double-checked locking: the outer check avoids taking the lock once the instance
                // exists, and the inner check stops two threads that both saw null from each
                // creating an instance.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new AIWebModule();
                        }
                    }
                }
                return _instance;
            }
        }

        public object DebugLoginModule { get; private set; }

        private AIWebParam _webParam;

        public AIWebParam Param
        {
            get
            {
                return _webParam;
            }
        }

        /// <summary>
        /// initialize environment, logging in if needed.
        /// </summary>
        public void Initialize(AIWebParam param = null, Action<bool> callback = null, Action<AIWebParam> callbackParam = null)
        {
            _webParam = param;
            if (_webParam == null)
            {
                _webParam = new AIWebParam();
            }
            //check is login
            if (_webParam.NeedLogin())
            {
                AIWebLogin.Login(_webParam.userName, _webParam.password, _webParam.loginEnv, _webParam.organization, (suc) =>
                {
                    // The callbacks run only if NeedLogin() still reports true when the login
                    // callback returns. The login results are copied into the param object before
                    // callback and callbackParam are invoked.
                    if (_webParam.NeedLogin())
                    {
                        //set user data after login.
                        _webParam.SetLoginData(AIWebLogin.UserID, AIWebLogin.AccessToken, AIWebLogin.MacKey);
                        if (callback != null)
                        {
                            callback(suc);
                        }
                        if (callbackParam != null)
                        {
                            callbackParam(_webParam);
                        }
                    }
                });
            }
            else
            {
                // On this path callbackParam is never invoked, and callback always receives true.
                if (callback != null)
                {
                    callback(true);
                }
            }
        }

        Dictionary<string, AIWebRequest> _requestList = new Dictionary<string, AIWebRequest>();

        /// <summary>
        /// connect to ai web server.
        /// get ai input answer and expression.
        /// </summary>
        public void RequestAIWebServer(string content, Action<string, string> successAction, Action<string> failedAction = null)
        {
            // Null or empty content is rejected before any request object is created, and the
            // reason is reported through failedAction when one is given.
            if (string.IsNullOrEmpty(content))
            {
                if (failedAction != null)
                    failedAction("Request content is null!");
                return;
            }
            var guid = System.Guid.NewGuid().ToString();
            var request = new AIWebRequest();
            request.requestContent = content;
            request.requestSuccessAction = successAction;
            request.requestFailedAction = failedAction;
            // Each entry is keyed by a fresh GUID and removed here when the request reports
            // completion, so the dictionary keeps a reference only to requests still in flight.
            request.onRequestComplete = () =>
            {
                if (_requestList.ContainsKey(guid))
                {
                    _requestList.Remove(guid);
                }
            };
            request.Request();
            if (!_requestList.ContainsKey(guid))
            {
                _requestList.Add(guid, request);
            }
        }

        public void OpenAIBackendInExplorer(string skillId)
        {
            var url = GetAIBackEndUrl(skillId);
            // Process.Start passes the URL to the operating system, which normally opens it in the
            // default browser.
            Process.Start(url);
        }

        public string GetAIBackEndUrl(string skillId)
        {
            // Example: with address A, appid X and skill S, the path becomes
            // "A#/ai/my-personal-skill/X/S/event_template?". Then access_token, mac_key,
            // refresh_token (the literal text "refreshToken") and user_id are appended as query
            // parameters.
            string format = "{0}#/ai/my-personal-skill/{1}/{2}/event_template?";
            var url = string.Format(format, NetworkModule.Instance.GetAddress("http://", Param.GetSkillHost(), ""), Param.appid, skillId);
            return string.Format("{0}access_token={1}&mac_key={2}&refresh_token={3}&user_id={4}",
                url, Param.accessToken, Param.macKey, "refreshToken", Param.userId);
        }

        public AIConferencePolling StartAIConferencePolling(Action<string> onEventListener)
        {
            // The listener is registered and polling is started before the object is returned, so
            // the caller gets an instance that is already running.
            var conferencePolling = new AIConferencePolling();
            conferencePolling.RegisterEventListener(onEventListener);
            conferencePolling.Start();
            return conferencePolling;
        }

        public void CreateFeedback(string intent,string answer,string items,Action<bool> callback)
        {
            var feedback = new AIFeedback();
            feedback.CreateFeedback(intent, answer, items, callback);
        }
    }
}
