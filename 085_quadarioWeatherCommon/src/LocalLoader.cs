/*
 * Reads files from disk on the calling thread, so each callback runs before the method returns.
 * Every method checks that the file exists, reads it, reports progress 1 and hands on the result;
 * AssetCacheManager takes this loader for any id that names an existing file.
 */
using System;
using System.IO;
using UnityEngine;

namespace quadario.Weather.Common
{
    /// <summary>
    /// Reads local files: a text file, an image as a texture, or an asset bundle file whose assets of
    /// type T it hands on (the bundle is unloaded again, its loaded assets stay). A missing or unreadable
    /// file gives a failed result.
    /// </summary>
    public class LocalLoader : IAssetLoader
    {
        public void LoadText(string path, Action<AsyncResult<string>> completeCb, Action<float> progressCb = null)
        {
            // A missing file fails at once, with no progress reported.
            if (!File.Exists(path))
            {
                completeCb?.Invoke(AsyncResult<string>.GetFailed(path + " not found"));
                return;
            }
            string text = File.ReadAllText(path);
            progressCb?.Invoke(1);
            completeCb?.Invoke(AsyncResult<string>.GetSuccess(text));
        }

        public void LoadTexture(string path, Action<AsyncResult<Texture2D>> completeCb, Action<float> progressCb = null)
        {
            if (!File.Exists(path))
            {
                completeCb?.Invoke(AsyncResult<Texture2D>.GetFailed(path + " not found"));
                return;
            }
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the image it
            // decodes.
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(File.ReadAllBytes(path)))
            {
                completeCb?.Invoke(AsyncResult<Texture2D>.GetFailed(path + " is not an image"));
                return;
            }
            // For example, "sky/stars.png" gives the name "stars".
            texture.name = Path.GetFileNameWithoutExtension(path);
            progressCb?.Invoke(1);
            completeCb?.Invoke(AsyncResult<Texture2D>.GetSuccess(texture));
        }

        public void LoadAssetBundle<T>(string path, Action<AsyncResult<T[]>> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object
        {
            // A missing file and a file that is not a bundle both end in the same failure below.
            var bundle = File.Exists(path) ? AssetBundle.LoadFromFile(path) : null;
            if (bundle == null)
            {
                completeCb?.Invoke(AsyncResult<T[]>.GetFailed(path + " is not an asset bundle"));
                return;
            }
            T[] assets = bundle.LoadAllAssets<T>();
            // Unloading with false frees the bundle but keeps the assets already loaded, so the
            // array stays usable.
            bundle.Unload(false);
            progressCb?.Invoke(1);
            // Progress 1 has already been reported, so an empty bundle still fails after it;
            // AssetCacheManager reads element 0.
            if (assets.Length == 0)
                completeCb?.Invoke(AsyncResult<T[]>.GetFailed(string.Format("no {0} in {1}", typeof(T).Name, path)));
            else
                completeCb?.Invoke(AsyncResult<T[]>.GetSuccess(assets));
        }
    }
}
