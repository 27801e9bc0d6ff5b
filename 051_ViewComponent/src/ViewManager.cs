/*
 * Central registry and pool for views. GetView hands out a queued view of the requested ViewEnum
 * if there is one, and otherwise asks ViewFactory to build one; either way, UseView deactivates
 * the view, indexes it by GUID and marks it in use before the callback runs. Dispose calls the
 * view's own Dispose and queues it for reuse, and AutoSetUpView chains the type lookup, GetView
 * and SetUp(model). Initialize must be called first, because the factory and the views read the
 * bundle paths from here.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace ViewComponent
{
    public class ViewManager
    {
        private static ViewManager _instance;
        public static ViewManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the first check from each
                // constructing one.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new ViewManager();
                    }
                }
                return _instance;
            }
        }
        private ViewManager(){}     

        private static object _locker = new object();

        /// <summary>
        /// Lookup by view GUID. Entries are added in UseView and are not removed by Dispose, so a
        /// pooled view can still be found by its id.
        /// </summary>
        private Dictionary<string, ViewBase> _viewSet = new Dictionary<string, ViewBase>();

        private List<ViewBase> viewsInUse = new List<ViewBase>();

        /// <summary>
        /// One queue of released views per view type; each queue is created lazily on the first
        /// Dispose of that type.
        /// </summary>
        private Dictionary<ViewEnum, Queue<ViewBase>> viewsInPool = new Dictionary<ViewEnum, Queue<ViewBase>>();

        public string resABDir;
        public string resABName;
        public string viewItemsDir;

        public void Initialize(string resPath, string viewItemsDir)
        {
            // Splits the resource path, so "bundles/uiframeres" gives the directory "bundles" and
            // the bundle name "uiframeres".
            resABDir = Path.GetDirectoryName(resPath);
            resABName = Path.GetFileName(resPath);
            this.viewItemsDir = viewItemsDir;
        }

        public void GetView(ViewEnum type, Action<ViewBase> callback)
        {
            if (viewsInPool.ContainsKey(type))
            {
                if (viewsInPool[type].Count > 0)
                {
                    ViewBase view = viewsInPool[type].Dequeue();
                    // A pooled view is delivered synchronously, but a new one arrives only after
                    // asynchronous creation, so callers must not assume either timing.
                    UseView(view, callback);
                    return;
                }
            }
            ViewFactory.CreateView(type, (view)=> { UseView(view, callback); });
        }

        public void Dispose(ViewBase view)
        {
            if (view != null)
            {
                view.Dispose();
                // The Contains checks let Dispose be called twice on one view without the view
                // entering the pool twice.
                if (viewsInUse.Contains(view))
                    viewsInUse.Remove(view);

                if (!viewsInPool.ContainsKey(view.ViewType))
                {
                    Queue<ViewBase> queue = new Queue<ViewBase>();
                    viewsInPool.Add(view.ViewType, queue);
                }

                if (!viewsInPool[view.ViewType].Contains(view))
                {
                    viewsInPool[view.ViewType].Enqueue(view);
                }
            }
        }

        public void Dispose(ModelBase model)
        {
            if (model != null)
            {
                // Disposes whatever view the model is bound to; a model with no view passes null,
                // which Dispose ignores.
                ViewBase view = model.GetView<ViewBase>();
                Dispose(view);
            }
        }

        public T GetViewById<T>(string guid) where T : ViewBase
        {
            T result = null;
            if (!string.IsNullOrEmpty(guid))
            {
                if (_viewSet.ContainsKey(guid))
                {
                    // The cast throws if the stored view is not a T; an unknown or empty id
                    // returns null.
                    result = (T)_viewSet[guid];
                }
            }
            return result;
        }

        public void AutoSetUpView(ModelBase model, Action<ViewBase> callback)
        {
            ViewEnum viewType = ViewFactory.GetViewEnum(model);
            GetView(viewType, (view)=>{
                // The model is bound before the caller's callback runs, so the callback sees a
                // set-up view.
                view.SetUp(model);
                if (callback != null)
                {
                    callback(view);
                }
            });
        }

        private void UseView(ViewBase view, Action<ViewBase> callback)
        {
            if (view != null)
            {
                // Views are handed out inactive, and the caller decides when to show them.
                view.SetActive(false);
                if (!_viewSet.ContainsKey(view.GUID))
                    _viewSet.Add(view.GUID, view);

                if (!viewsInUse.Contains(view))
                    viewsInUse.Add(view);

                if (callback != null)
                    callback(view);
            }
            else
            {
                UnityEngine.Debug.LogError("view is null!");
            }
        }
    }
}
