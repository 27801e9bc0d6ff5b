/*
 * Caches loaded Unity asset bundles by name in a singleton and passes assets from them to
 * callbacks. Synchronous loads go straight into the cache. Asynchronous loads first mark the name
 * as in progress, and asset requests for that name made meanwhile are queued in abLoadEndEvent and
 * fired when the load's callback runs. GetAssetFromAB chooses between serving from the cache,
 * queuing behind a running load, or starting a new async load. Outside play mode, Unload(false) is
 * called on each newly loaded wrapper right after its callbacks run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ResourceComponent
{
    public class ABManager
    {
        /// <summary>
        /// Created on first access of Instance; the getter has no locking.
        /// </summary>
        private static ABManager _instance;
        public static ABManager Instance
        {
            get
            {
                if(_instance ==null)
                {
                    _instance = new ABManager();
                }
                return _instance;
            }
            
        }

        /// <summary>
        /// Per bundle name, the combined callbacks of asset requests made while that bundle's async
        /// load runs.
        /// </summary>
        public Dictionary<string, System.Action<string, ExtendAB>> abLoadEndEvent = new Dictionary<string, System.Action<string, ExtendAB>>();
        /// <summary>
        /// Names whose async load has started and whose completion callback has not yet run;
        /// GetAssetFromAB checks it so it does not start a second load.
        /// </summary>
        private List<string> abInLoading = new List<string>();

        public Dictionary<string, ExtendAB> ABDic { get { return _abDic; } }

        private Dictionary<string, ExtendAB> _abDic = new Dictionary<string, ExtendAB>();



        /// <summary>
        /// 同步加载ab包
        /// </summary>
        public void LoadAB(string path, string name, System.Action<ExtendAB, string> callback)
        {
            ExtendAB exAB = null;
            // On a cache hit the path is ignored and the cached wrapper is returned, even one left
            // from a failed load.
            if (_abDic != null && _abDic.ContainsKey(name))
            {
                exAB = _abDic[name];
            }
            else
            {
                // A wrapper is cached even when ResourceHelper.LoadAB returns null, so later calls
                // for this name do not retry the load.
                exAB = new ExtendAB();
                var ab = ResourceHelper.LoadAB(path, name);
                if (ab != null)
                {
                    exAB.ID = ab.GetInstanceID();
                    exAB.AB = ab;
                }
                _abDic.Add(name, exAB);
            }
            if (callback != null)
            {
                callback(exAB, string.Empty);
            }
            // Unload(false) runs after the callback, so the callback has to finish using the
            // bundle before it returns.
            if (!Application.isPlaying)
            {
                exAB.Unload(false);
            }
        }

        /// <summary>
        /// 异步加载ab包
        /// </summary>
        public void AsyncLoadAB(string path, string name, System.Action<ExtendAB, string> callback)
        {
            // No cache check here; GetAssetFromAB checks the cache and abInLoading before calling
            // this.
            ExtendAB exAB = new ExtendAB();
            abInLoading.Add(name);

            ResTask task = new ResTask(ResourceHelper.AsyncLoadAB(path, name, (ab, info) =>
            {
                if (abInLoading.Contains(name))
                {
                    abInLoading.Remove(name);
                }
                if (ab != null)
                {
                    exAB.ID = ab.GetInstanceID();
                    exAB.AB = ab;
                }
                // If the name was cached meanwhile, for example by LoadAB, the older entry stays,
                // but the callback and waiters still receive this new wrapper.
                if (!_abDic.ContainsKey(name))
                {
                    _abDic.Add(name, exAB);
                }
                if (callback != null)
                {
                    callback(exAB, string.Empty);
                }
                // Waiters run after the direct callback. The entry is removed before they are
                // invoked, so each one fires only once.
                if (abLoadEndEvent.ContainsKey(name))
                {
                    System.Action<string, ExtendAB> waiters = abLoadEndEvent[name];
                    abLoadEndEvent.Remove(name);
                    if (waiters != null)
                    {
                        waiters(name, exAB);
                    }
                }
                if (!Application.isPlaying)
                {
                    exAB.Unload(false);
                }
            }), true);
        }

        /// <summary>
        /// 得到加载到的资源对象
        /// </summary>
        public void GetAssetFromAB<T>(string abPath, string abName, string assetName, System.Action<T, string> callback) where T : UnityEngine.Object
        {
            T asset = default(T);
            // An empty bundle or asset name gives a default asset and "Invalid params!" without
            // any load.
            if (string.IsNullOrEmpty(abName) || string.IsNullOrEmpty(assetName))
            {
                string info = "Invalid params!";
                if (callback != null)
                {
                    callback(asset, info);
                }
            }
            else if (_abDic != null && _abDic.ContainsKey(abName))
            {
                ExtendAB exAB = _abDic[abName];
                // The info stays empty whenever an entry exists, even if that entry came from a
                // failed load.
                string info = string.Empty;
                if (exAB != null)
                {
                    asset = exAB.GetAsset<T>(assetName);
                }
                else
                {
                    info = "ab is null!";
                }
                if (callback != null)
                {
                    callback(asset, info);
                }
            }
            else
            {
                //正在加载中则添加加载结束回调等待被回调
                if (abInLoading.Contains(abName))
                {
                    System.Action<string, ExtendAB> abLoadAct = (name, ab) =>
                    {
                        if (ab != null)
                        {
                            asset = ab.GetAsset<T>(assetName);
                            if (callback != null)
                            {
                                callback(asset, string.Empty);
                            }
                        }
                        //加载失败
                        else
                        {
                            if (callback != null)
                            {
                                callback(null, "ab load failure!");
                            }
                        }
                    };
                    // With += the new callback joins the existing ones, so every request for the
                    // same bundle is answered.
                    if (abLoadEndEvent.ContainsKey(abName))
                    {
                        abLoadEndEvent[abName] += abLoadAct;
                    }
                    else
                    {
                        abLoadEndEvent.Add(abName, abLoadAct);
                    }
                }
                else
                {
                    //异步加载ab
                    AsyncLoadAB(abPath, abName, (ab, info) =>
                    {
                        if (ab != null)
                        {
                            asset = ab.GetAsset<T>(assetName);
                            if (callback != null)
                            {
                                callback(asset, info);
                            }
                        }
                        else
                        {
                            info += ",assetbundle is null!";
                            Debug.LogError(info);
                            if (callback != null)
                            {
                                callback(null, info);
                            }
                        }
                    });
                }
            }
        }

        private void OnABLoadComplete(ExtendAB ab, string info, string assetName)
        {

        }

        /// <summary>
        /// Also true for names cached after a failed load; false while an async load is still
        /// running.
        /// </summary>
        public bool IsABLoaded(string abName)
        {
            return this._abDic.ContainsKey(abName);
        }
        /// <summary>
        /// 内部调用，移除ExtendAB
        /// </summary>
        internal void RemoveExtendAB(ExtendAB ab)
        {
            // Only the first entry that holds this wrapper is removed, and the loop stops right
            // after the removal, before enumeration would continue over the changed dictionary.
            foreach (KeyValuePair<string, ExtendAB> kvp in _abDic)
            {
                if (kvp.Value == ab)
                {
                    _abDic.Remove(kvp.Key);
                    break;
                }
            }

        }
        public void UnloadAll(bool btotal = true)
        {
            if (_abDic != null)
            {
                // Values are copied to a list before unloading, so the loop does not enumerate
                // _abDic itself while Unload runs.
                List<ExtendAB> exabList = new List<ExtendAB>();
                foreach (var key in _abDic.Keys)
                {
                    exabList.Add(_abDic[key]);
                }
                for (int i = 0; i < exabList.Count; i++)
                {
                    exabList[i].Unload(btotal);

                }
                // abInLoading and abLoadEndEvent are left as they are, so a load still in progress
                // adds its entry again when it completes.
                _abDic.Clear();
            }
        }
    }
}
