/*
 * Pools WebView objects in two static collections. Get reuses the oldest idle view, or creates one
 * through WelneVia, and files it under its ViewId as attached. Release passes releasecore to the
 * view and moves it back to idle. ReleaseCache releases and destroys every view in both
 * collections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CEF
{
    class ViewCache
    {
        //缓存空闲view的容器
        private static List<WebView> idleViews = new List<WebView>();
        //缓存使用的view，正在使用中的view
        private static Dictionary<int, WebView> attachedViews = new Dictionary<int, WebView>();

        /// <summary>
        /// 释放所有的View
        /// </summary>
        public static void ReleaseCache()
        {
            for (int i = 0; i < idleViews.Count; i++)
            {
                WebView view = idleViews[i];
                view.Release(true);
                // DestroyImmediate removes the GameObject at once, so no view object is left after
                // the cache is cleared.
                GameObject.DestroyImmediate(view.gameObject);
            }

            var enumerator = attachedViews.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.Release(true);
                GameObject.DestroyImmediate(enumerator.Current.Value.gameObject);
            }

            idleViews.Clear();
            attachedViews.Clear();
        }

        public static WebView Get()
        {
            WebView webView = null;
            if (idleViews.Count > 0)
            {
                webView = idleViews[0];
                idleViews.RemoveAt(0);
            }
            else
            {
                // Needs WelneVia to be initialised, since CreateView returns null otherwise.
                webView = WelneVia.CreateView();
            }

            // Dictionary.Add throws if this ViewId is already attached.
            attachedViews.Add(webView.ViewId, webView);
            return webView;
        }

        public static WebView GetAttatchedView(int viewID)
        {
            WebView result;
            // Returns null when the id is not attached.
            attachedViews.TryGetValue(viewID, out result);
            return result;
        }

        /// <summary>
        /// 释放&回收WebView
        /// </summary>
        public static void Release(int viewID, bool releasecore)
        {
            // Ids that are unknown or already released are ignored.
            if (attachedViews.ContainsKey(viewID))
            {
                WebView webView = attachedViews[viewID];
                // releasecore is passed on to WebView.Release. Whatever its value, the view then
                // goes back to the idle pool.
                webView.Release(releasecore);
                idleViews.Add(webView);
                attachedViews.Remove(viewID);
            }
        }
    }

}
