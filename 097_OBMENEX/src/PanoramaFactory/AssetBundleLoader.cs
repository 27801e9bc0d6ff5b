using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PanoramaFactory;

namespace PanoramaFactory
{
    internal class AssetBundleLoader
    {
        static IDictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path, string name = null) where T : Object
        {
            // With a name the key is path plus "_" plus name, so the same bundle file is cached
            // once per asset.
            var key = string.IsNullOrEmpty(name) ? path : (path + "_" + name);  
            Object obj = null;
            // A cache hit returns before LoadFromFile, so the bundle file is never opened twice
            // for the same key.
            if (s_Cache.TryGetValue(key, out obj))
                return obj as T;
            // Returns null if the file cannot be opened, and the next bundle call then throws.
            var bundle = AssetBundle.LoadFromFile(path);
            T t = null;
            if(!string.IsNullOrEmpty(name))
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
            // Null results are not cached, so a failed lookup is tried again next time.
            if (t != null)
                s_Cache.Add(key, t);
            return t;
        }


        public static void OnRelease()
        {
            s_Cache.Clear();
        }

        public static GameObject GetGameObjectByName(string pName)
        {
            var prefab = AssetBundleLoader.Load<Object>(GlobalValues.AssetPath + pName);
            // Instantiate(null) throws before the null check when the prefab is missing.
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            if (go == null)
            {
                return null;
            }
            Transform trans = go.transform;

            return go;
        }
    }
}
