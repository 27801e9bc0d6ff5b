/*
 * Sends HTTP requests with Unity's WWW class. BuildRequest starts a GET for the url, and
 * SendRequest is a coroutine that waits for it. IsRequestError and GetSuccessResponse then read
 * the same WWW object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Cache;
using Retrofit;
using Retrofit.Http;
using UnityEngine;
using Object = System.Object;

namespace Retrofit.HttpImpl
{
    public class WWWHttpImpl : HttpImplement
    {
        #region IHttpImplement Implemetation

        public object BuildRequest(RestMethodInfo methodInfo, string url)
        {
            return new WWW(url);
        }

        public IEnumerator SendRequest(MonoBehaviour owner, object request)
        {
            WWW www = request as WWW;
            // Yielding the WWW resumes the coroutine only after the download finishes.
            yield return www;
        }

        public bool IsRequestError(object result, out string errorMessage)
        {
            bool isError = true;
            errorMessage = string.Empty;
            WWW www = result as WWW;

            // A null or empty error string counts as success. Otherwise the error text is passed
            // out.
            if (string.IsNullOrEmpty(www.error))
            {
                isError = false;
            }
            else
            {
                errorMessage = www.error;
            }
            return isError;
        }

        public string GetSuccessResponse(object result)
        {
            WWW www = result as WWW;
            // Valid only after SendRequest has finished.
            return www.text;
        }
        #endregion
    }
}
