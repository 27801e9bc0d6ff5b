/*
 * Coroutine that loads a path with WWW and, when the load ends, calls onError with the error text
 * or onFinished with the finished request. Either callback may be null.
 */
using System.Collections;
using UnityEngine;

namespace UIEditor.QuanonexResourceFactory
{
    public class LocalFileLoader
    {
        public static IEnumerator LoadFile(string path, System.Action<WWW> onFinished, System.Action<string> onError)
        {
            var www = new WWW(path);
            yield return www;

            // A non-empty error ends the coroutine, so onFinished is never called for a failed
            // load.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (onError != null)
                    onError(www.error);
                yield break;
            }

            if (www.isDone)
            {
                if (onFinished != null)
                    onFinished(www);
            }
        }
    }
}
