/*
 * Builds one authenticated GET request to the object store for a component and object pair, and
 * hands the raw response text to a callback. The host, URL, app id header, authorization and
 * scheme all come from AIWebModule.Instance.Param, so Initialize must have set that parameter
 * object before DoRequest runs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using PriviZo.Network;

namespace AIWebComponent
{
    /// <summary>
    /// 封装 Microsoft.Object-Store.SelectObjects
    /// </summary>
    public class AiObjectStoreRequest
    {
        private string strComponent_id;
        private string strObject_id;
        /// <summary>
        /// Paging is fixed: every request asks from offset "0" with a limit of "999", and neither
        /// value has a setter.
        /// </summary>
        private string strOffset = "0";
        private string strLimit = "999";
        
        public void DoRequest(System.Action<string> onEventListener)
         
        {
            var host = AIWebModule.Instance.Param.GetObjectStoreHost();
            // The ids go in exactly as set through _ComponentId and _ObjectId, so an id that was
            // never set is passed as null.
            var url = AIWebModule.Instance.Param.GetObjectStoreUrl(strComponent_id,strObject_id,strOffset,strLimit,"");
            var secKey = AIWebModule.Instance.Param.GetObjectStoreSDPID();


            NetworkRequest request = new NetworkRequest(host, url,
                    new UnityAction<BestHTTP.HTTPRequest, object[]>((BestHTTP.HTTPRequest rq, object[] objs) =>
                    {
                        var content = rq.Response.DataAsText;
                        if(onEventListener != null)
                        {
                            onEventListener(content);
                        }
                    }), BestHTTP.HTTPMethods.Get);
            // The authorization value is computed from the same method, url and host used to build
            // the request, so all three must stay in step.
            string authorization = AIWebModule.Instance.Param.GetAuthorization(BestHTTP.HTTPMethods.Get, url, host);
            request.Headers.Add("Authorization", authorization);
            request.Headers.Add("sdp-app-id", secKey);
            request.Headers.Add("Accept", "application/json");
            request.Headers.Add("Content-Type", "application/json");
            request.scheme = AIWebModule.Instance.Param.GetCommonScheme();
            request.Connect();
        }

        public string _ComponentId
        {
            get { return strComponent_id; }
            set { strComponent_id = value; }
        }

        public string _ObjectId
        {
            get { return strObject_id; }
            set { strObject_id = value; }
        }
    }


}
