/*
 * Loads assets from asset bundle files by path, using two static caches. One holds opened bundles
 * keyed by path, and the other holds loaded assets keyed by path plus asset name. OnRelease clears
 * only the asset cache, so bundles stay open and later loads reuse them. GetGameObjectByName loads
 * the first asset of a bundle under GlobalValues.AssetPath and instantiates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PanoramaFactory;

namespace PanoramaFactory
{
    internal class AssetBundleLoader
    {
        static IDictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static IDictionary<string, AssetBundle> s_Bundles = new Dictionary<string, AssetBundle>();

        public static T Load<T>(string path, string name = null) where T : Object
        {
            // Example: path "a" and name "b" give the key "a_b"; with no name, the key is the path
            // alone.
            var key = string.IsNullOrEmpty(name) ? path : (path + "_" + name);  
            Object obj = null;
            if (s_Cache.TryGetValue(key, out obj))
                return obj as T;
            AssetBundle bundle;
            if (!s_Bundles.TryGetValue(path, out bundle))
            {
                bundle = AssetBundle.LoadFromFile(path);
                if (bundle != null)
                    s_Bundles.Add(path, bundle);
            }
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
            // Only non-null results are cached, so a failed load is tried again on the next call.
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
