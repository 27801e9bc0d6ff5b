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

            // Only loaded on a cache miss; the bundle is unloaded after use (keeping the loaded asset),
            // so the same file can be loaded again later.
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
            bundle.Unload(false);
            
            // Failed loads are not cached and are retried on the next call.
            if (t != null)
                s_Cache.Add(key, t);

            return t;
        }

        public static void OnRelease()
        {
            // Only drops references; bundles are already unloaded after each load.
            s_Cache.Clear();
        }
    }
}
