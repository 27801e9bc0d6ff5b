/*
 * Resolves a resource id to a local file path, answering at once when a path is already known, or
 * else starting one asset download per id. Every callback that asks for that id while its download
 * is pending gets the same result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GarreLor;

namespace EpubFactory
{
    public class DownloadTransferMgr
    {
         public static DownloadTransferMgr Instance
         {
            get
            {
                if (_instance == null)
                {
                    _instance = new DownloadTransferMgr();
                }
                return _instance;
            }
         }

         /// <summary>
         /// Holds, for each id with a download in flight, the callbacks waiting on it. An entry
         /// exists only between the first request and Notify.
         /// </summary>
         Dictionary<string, List<Action<string>>> _dicMsgWaiter = new Dictionary<string, List<Action<string>>>();
         static DownloadTransferMgr _instance;

        private void Notify(string guid, string result)
        {
            if (_dicMsgWaiter == null || !_dicMsgWaiter.ContainsKey(guid))
                return;
            foreach (Action<string> param in _dicMsgWaiter[guid])
            {
                if (param != null)
                {
                    param(result);
                }
            }
            // Dropping the entry lets a later request for this id start a fresh download.
            _dicMsgWaiter.Remove(guid);
        }

        public void GetResByGuid(string guid, Action<string> finish)
        {
            string path = GarreLor.ResFactory.Instance.GetFilePathByResourceId(guid, "", "", "");
            if (!string.IsNullOrEmpty(path))
            {
                if (finish != null)
                {
                    finish(path);
                }
                return;
            }
            // Only the first request for an id starts a download. Later ones just queue their
            // callback.
            if (!_dicMsgWaiter.ContainsKey(guid))
            {
                _dicMsgWaiter.Add(guid, new List<Action<string>> { finish });
                GarreLor.ResFactory.Instance.GetAssetFile(guid, (obj)=> {
                    // A null or failed result reaches the callbacks as null instead of a path.
                    if (obj == null || !string.IsNullOrEmpty(obj.Error))
                    {
                        Notify(guid, null);
                        return;
                    }
                    Notify(guid, obj.LocalPath);

                }, null, false, "");
            }
            else
            {
                Debug.LogError("Add：" + guid);
                _dicMsgWaiter[guid].Add(finish);
            }
        }
    }
}
