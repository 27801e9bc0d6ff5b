using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace ResourceComponent
{
    /// <summary>
    /// Opens the bundle file named name in the folder path.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>The bundle, or null (logged) when the file is missing or not a bundle.</summary>
        public static AssetBundle LoadAB(string path, string name)
        {
            string file = BundleFile(path, name);
            if (!File.Exists(file))
            {
                Debug.LogError("ResourceHelper.LoadAB: " + file + " not found");
                return null;
            }
            return AssetBundle.LoadFromFile(file);
        }

        /// <summary>A coroutine that loads the bundle and then calls back with it (null on failure) and an error text ("" on success).</summary>
        public static IEnumerator AsyncLoadAB(string path, string name, Action<AssetBundle, string> callback)
        {
            string file = BundleFile(path, name);
            AssetBundle ab = null;
            string info = string.Empty;
            if (File.Exists(file))
            {
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(file);
                yield return request;
                ab = request.assetBundle;
                if (ab == null)
                {
                    info = file + " is not an assetbundle";
                }
            }
            else
            {
                info = file + " not found";
            }
            if (callback != null)
            {
                callback(ab, info);
            }
        }

        private static string BundleFile(string path, string name)
        {
            return string.IsNullOrEmpty(path) ? name : Path.Combine(path, name);
        }
    }
}
