/*
 * Caches loaded objects by path, holding each one both strongly and through a WeakReference,
 * together with the time of its last access. While the strong reference is set, the object cannot
 * be collected; RelieveCache, RelieveAllCache and DelCacheDataPeriodic clear it and drop the
 * entry. GetCacheDataInfo removes an entry whose weak target is gone. Entries not visited within
 * HoldTime seconds expire only when outside code calls DelCacheDataPeriodic. Times come from
 * Time.realtimeSinceStartup, so they are not affected by timeScale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ABFactory
{
    //  设计一个类专门取代直接交给 引用继数器
    public class CacheDataInfo
    {
        public System.WeakReference objWeakRef; //弱引用，允许对象被GC回收，通过Target访问，是否回收需要判断
        public object objStrongRef; // 强引用，对象不能回收，需要释放强引用。
        public float lastVisitTime; //最后访问时间
        public string strFullPath;
    }

    /// <summary>
    /// 资源缓存管理
    /// </summary>
    class ResCacheMgr
    {
        /// <summary>
        /// 参数
        /// </summary>
        public static float HoldTime = 30f * 60.0f; //30*60s 默认资源缓存的时间，如果超过这个时间则不缓存

        /// <summary>
        /// One entry per path; adding the same path again replaces the old entry.
        /// </summary>
        Dictionary<string, CacheDataInfo> listCacheData = new Dictionary<string, CacheDataInfo>();

        private static ResCacheMgr instance = null;
        public static ResCacheMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResCacheMgr();
                }
                return instance;
            }
        }
        /// <summary>
        /// 添加缓存信息直接调用AddCacheDataInfo
        /// </summary>
        /// <param name="path">路径.资源文件存储的路径标志文件</param>
        /// <param name="data">数据.资源读出的数据对象</param>
        public void AddCacheDataInfo(string path, object data)
        {
            //没有或者为空则直接返回
            if (string.IsNullOrEmpty(path) || data == null)
            {
                return;
            }

            //如果存在此key则移除
            if (listCacheData.ContainsKey(path))
            {
                listCacheData.Remove(path);
            }
            // The strong reference keeps the object alive until it is released; only after that
            // can the weak reference lose its target.
            CacheDataInfo dataInfo = new CacheDataInfo();
            dataInfo.objWeakRef = new WeakReference(data);
            dataInfo.objStrongRef = data;
            dataInfo.strFullPath = path;
            // Adding counts as a visit and starts the HoldTime window.
            dataInfo.lastVisitTime = Time.realtimeSinceStartup;//获取实时时间
            listCacheData.Add(path, dataInfo);
        }

        /// <summary>
        /// 存在返回缓存的数据对象
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public object GetExitData(string path)
        {
            // Goes through GetCacheDataInfo so collected entries are dropped; a hit refreshes
            // lastVisitTime, which pushes expiry back by HoldTime.
            CacheDataInfo check = GetCacheDataInfo(path);
            if (check == null)
            {
                return null;
            }
            check.lastVisitTime = Time.realtimeSinceStartup;
            return check.objWeakRef.Target;
        }


        /// <summary>
        /// 存在返回缓存的信息
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public CacheDataInfo GetCacheDataInfo(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            CacheDataInfo dataInfo;
            //如果缓存中和key不存在
            if (!listCacheData.TryGetValue(path, out dataInfo))
            {
                return null;
            }
            // A collected target removes the entry, and callers get null just as for an unknown
            // path.
            object obj = dataInfo.objWeakRef.Target;
            if (obj == null)
            {
                listCacheData.Remove(path);
                return null;
            }
            return dataInfo;
        }

        /// <summary>
        /// 释放强引用缓存数据 
        /// </summary>
        /// <param name="path"></param>
        public void RelieveCache(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            CacheDataInfo dataInfo;
            if (!listCacheData.TryGetValue(path, out dataInfo))
            {
                return;
            }
            // Clearing the strong reference lets the object be collected once no other code holds
            // it.
            dataInfo.objStrongRef = null;
            listCacheData.Remove(path);
        }
        /// <summary>
        /// 释放所有资源
        /// </summary>
        public void RelieveAllCache()
        {
            if (null != listCacheData && listCacheData.Count > 0)
            {
                List<string> pathKeys = new List<string>(listCacheData.Keys);
                for (int i = 0; i < pathKeys.Count; i++)
                {
                    // Clears every strong reference before the dictionary is emptied.
                    listCacheData[pathKeys[i]].objStrongRef = null;
                }
                listCacheData.Clear();
            }
        }

        /// <summary>
        /// 定期删除管理器中缓存的资源 
        /// </summary>
        public void DelCacheDataPeriodic()
        {
            float curTime = Time.realtimeSinceStartup;
            if (null != listCacheData && listCacheData.Count > 0)
            {
                // Loops over a copy of the keys because entries are removed during the loop, and
                // changing a Dictionary while enumerating it throws.
                List<string> removeList = new List<string>(listCacheData.Keys);
                for (int i = 0; i < removeList.Count; i++)
                {
                    CacheDataInfo checkDataInfo = GetCacheDataInfo(removeList[i]);
                    if (checkDataInfo == null)
                    {
                        continue;
                    }
                    //如果 最后一次访问时间 + 持有的时间是小于当前时间的就释放 否则继续缓存 
                    if (listCacheData[removeList[i]].lastVisitTime + HoldTime > curTime)
                    {
                        continue;
                    }
                    listCacheData[removeList[i]].objStrongRef = null;
                    listCacheData.Remove(removeList[i]);
                }
            }
        }
    }
}
