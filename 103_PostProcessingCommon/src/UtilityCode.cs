/*
 * Helpers for asset bundle loading and text encoding. AssetDataCache keeps one Bundle per path
 * that gathers every callback waiting on that path; CompleteAction hands the loaded bundle's
 * assets to all of them at once and forgets the path. Base64Utils adds string extension methods,
 * and ShaderResTypeConst holds string keys.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace PostProcessing.Common
{
    public class Bundle<T> where T : UnityEngine.Object
    {
        public enum LoadType
        {
            PreLoad,
            Loading,
            Loaded
        }
        /// <summary>
        /// Set to PreLoad by the constructor and not changed by this class's methods.
        /// </summary>
        private LoadType _loadType;
        private Action<T[]> _completeCallBack;

        public Bundle()
        {
            _loadType = LoadType.PreLoad;
        }

        public void AddCompleteCB(Action<T[]> completeEvent)
        {
            _completeCallBack += completeEvent;
        }

        public void RemoveCompleteCB(Action<T[]> completeEvent)
        {
            _completeCallBack -= completeEvent;
        }

        public void CompleteEvent(AssetBundle assetBundle)
        {
            if (assetBundle == null)
            {
                // A null bundle ends here, so the waiting callbacks are not called.
                return;
            }
            // Assets are loaded before the bundle is unloaded; Unload(false) frees the bundle but
            // keeps the loaded assets valid, and it runs through CoroutineHelper rather than
            // inline.
            var arr = assetBundle.LoadAllAssets<T>();
            CoroutineHelper.Instance.Invoke(() =>
            {
                assetBundle.Unload(false);
            });
            if (_completeCallBack != null)
            {
                _completeCallBack(arr);
            }
        }

        public void Clear()
        {
            _completeCallBack = null;
        }
    }

    public class AssetDataCache
    {
        public AssetDataCache()
        {
            _BundleDic = new Dictionary<string, Bundle<UnityEngine.Object>>();
        }

        private Dictionary<string, Bundle<UnityEngine.Object>> _BundleDic;

        /// <summary>
        /// True while a path has callbacks waiting, from its first BundleLoad until CompleteAction.
        /// </summary>
        public bool BundleExist(string path)
        {
            Bundle<UnityEngine.Object> bundle = null;
            if (_BundleDic == null)
            {
                return false;
            }
            return _BundleDic.TryGetValue(path, out bundle);
        }

        public void BundleLoad(string path, Action<UnityEngine.Object[]> completeCb)
        {
            Bundle<UnityEngine.Object> bundle = null;
            // A second request for a pending path only adds its callback, so one loaded bundle
            // serves every caller.
            if (!_BundleDic.TryGetValue(path, out bundle))
            {
                bundle = new Bundle<UnityEngine.Object>();
                _BundleDic.Add(path, bundle);
            }
            bundle.AddCompleteCB(completeCb);
        }

        public void CompleteAction(string path, AssetBundle assetBundle)
        {
            Bundle<UnityEngine.Object> bundle = null;
            if (_BundleDic.TryGetValue(path, out bundle))
            {
                // After delivery the entry is cleared and removed, so a later BundleLoad for the
                // same path starts fresh; with a null bundle the waiting callbacks are dropped
                // unanswered.
                bundle.CompleteEvent(assetBundle);
                bundle.Clear();
                _BundleDic.Remove(path);
            }
        }
    }

    public static class Base64Utils
    {
        public static string EncodeBase64(this string str)
        {
            // UTF-8 is the default encoding in both directions.
            return EncodeBase64(str, Encoding.UTF8);
        }

        public static string EncodeBase64(this string str, Encoding encoding)
        {
            byte[] encode = encoding.GetBytes(str);
            try
            {
                return Convert.ToBase64String(encode);
            }
            catch
            {
                return "";
            }
        }

        public static string DecodeBase64(this string str)
        {
            return DecodeBase64(str, Encoding.UTF8);
        }

        public static string DecodeBase64(this string str, Encoding encoding)
        {
            // Input that is not valid Base64 gives an empty string instead of an exception.
            try
            {
                byte[] decode = Convert.FromBase64String(str);
                return encoding.GetString(decode);
            }
            catch
            {
                return "";
            }
        }
    }

    public class ShaderResTypeConst
    {
        public const string ShaderConfig = "ShaderResourceConfig";
        public const string Texture = "Textrue";
        public const string Shader = "Shader";
    }
}
