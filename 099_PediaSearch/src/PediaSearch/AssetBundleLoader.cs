using System.Collections.Generic;
using UnityEngine;

namespace PediaSearch
{
    class AssetBundleLoader
    {
        static IDictionary<string, UnityEngine.Object> s_Cache = new Dictionary<string, UnityEngine.Object>();

        public static T Load<T>(string path, string name = null) where T : UnityEngine.Object
        {
            // Cache key is path alone or path_name, so one bundle can cache several named assets.
            string key = string.IsNullOrEmpty(name) ? path : path + "_" + name;
            UnityEngine.Object obj = null;
            if (s_Cache.TryGetValue(key, out obj))
                return obj as T;

            // Only loaded on a cache miss; the bundle is never unloaded, so the same file cannot
            // be loaded again while it stays open.
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            T t = default(T);

            if (!string.IsNullOrEmpty(name))
            {
                t = bundle.LoadAsset<T>(name);
            }
            else
            {
                string[] names = bundle.GetAllAssetNames();
                if (names.Length > 0) 
                {
                    t = bundle.LoadAsset<T>(names[0]);
                }
            }
            
            // Failed loads are not cached and are retried on the next call.
            if (t != null)
                s_Cache.Add(key, t);

            return t;
        }

        public static void OnRelease()
        {
            // Only drops references; loaded bundles remain open.
            s_Cache.Clear();
        }
    }
}
