using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.Common
{
    /// <summary>
    /// Opens asset bundles once a path (a bundle stays open while the process runs, as every getter of the media
    /// resources asks for it again) and takes assets out of them.
    /// </summary>
    public class AssetBundleLoader
    {
        private static AssetBundleLoader _instance;
        private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

        public static AssetBundleLoader Instance
        {
            get { return _instance ?? (_instance = new AssetBundleLoader()); }
        }

        /// <summary>The bundle at path, opened on first use; null (logged) for a missing path or a file that is no bundle.</summary>
        public AssetBundle LoadAssetBundle(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                _Log.Error(this, "LoadAssetBundle: no asset bundle path");
                return null;
            }
            AssetBundle ab;
            if (_bundles.TryGetValue(path, out ab) && ab != null)
            {
                return ab;
            }
            ab = AssetBundle.LoadFromFile(path);
            if (ab == null)
            {
                _Log.Error(this, "LoadAssetBundle: cannot open " + path);
                return null;
            }
            _bundles[path] = ab;
            return ab;
        }

        /// <summary>
        /// The prefab named in the bundle, or with instantiate a copy of it in the scene under the prefab's own name (for
        /// scene objects such as a canvas or a camera); null when the bundle or the asset is missing.
        /// </summary>
        public GameObject LoadGObjFromAB(AssetBundle ab, string name, bool instantiate = false)
        {
            var prefab = LoadObjFromAB<GameObject>(ab, name);
            if (prefab == null || !instantiate)
            {
                return prefab;
            }
            var go = Object.Instantiate(prefab);
            go.name = prefab.name;
            return go;
        }

        public T LoadObjFromAB<T>(AssetBundle ab, string name) where T : Object
        {
            if (ab == null)
            {
                return null;
            }
            var obj = ab.LoadAsset<T>(name);
            if (obj == null)
            {
                _Log.Error(this, string.Format("LoadObjFromAB: no {0} named {1} in {2}", typeof(T).Name, name, ab.name));
            }
            return obj;
        }
    }
}
