/*
 * Copies the player's asset bundles from streaming assets into the persistent data path. It then
 * loads them from there to fill static prefab and sprite fields that the factory and the view
 * creator read. Init does the copy and the load once, behind a lock and a flag, so later callers
 * return at once. Each load blocks the calling thread until its request completes. Each bundle is
 * unloaded with Unload(false) right after its callback, so only the assets taken out inside the
 * callback stay in use. GetAudioMixer reopens the mixer bundle on every call instead of caching
 * its result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;

namespace AudioFactory
{
    internal class ABLoader
    {
        /// <summary>
        /// Filled by GetAssets with one entry per visual style. If a style's asset is missing from
        /// the bundle, its entry is stored as null rather than left out.
        /// </summary>
        private static readonly Dictionary<AudioPlayerStyle,GameObject> Styles = new Dictionary<AudioPlayerStyle, GameObject>();
        private static readonly object LockObj = new object();
        internal static GameObject AudioPlayer;
        internal static Sprite[] Sprites;
        /// <summary>
        /// Set only after both the copy and the load finish. If either throws, the next Init call
        /// runs the whole sequence again.
        /// </summary>
        private static bool _initialize;
        
        internal static void Init()
        {
            lock (LockObj)
            {
                if (_initialize)
                {
                    return;
                }

                CopyAsset();
                
                GetAssets();
                
                _initialize = true;
            }
        }

        /// <summary>
        /// Returns null in three cases: a style that was never stored (None, or any style before
        /// Init), and a style whose prefab was missing from the bundle.
        /// </summary>
        internal static GameObject GetStyleObject(AudioPlayerStyle style)
        {
            if (!Styles.ContainsKey(style))
            {
                return null;
            }
            return Styles[style];
        }

        #region  AssetBundle Coping

        /// <summary>
        /// Copy AB files from
        /// StreamingAssets/AudioFactory/{platform}/ to
        /// the persistent data path
        /// </summary>
        private static void CopyAsset()
        {
            CopyAsset(Application.platform);
        }
       
        /// <summary>
        /// Copy AB files from
        /// StreamingAssets/AudioFactory/{platform}/
        /// ( In Android, use WWW.In other platform,copy file directly)
        /// to
        /// the persistent data path
        /// </summary>
        /// <param name="platform">Platform</param>
        internal static void CopyAsset(RuntimePlatform platform)
        {
            // The source folder is StreamingAssets/AudioFactory/<platform>. For example, a Windows
            // player reads StreamingAssets/AudioFactory/pc/audiofactory.ab.
            var inDir = Path.Combine(Application.streamingAssetsPath, NameConfig.RootDir);

            // The pc folder is the default for every platform that is not matched below.
            var dirName = NameConfig.PC.ToLower();
            switch (platform)
            {
                case RuntimePlatform.Android:
                    dirName = NameConfig.Andorid.ToLower();
                    break;
                case RuntimePlatform.IPhonePlayer:
                    dirName = NameConfig.IOS.ToLower();
                    break;
            }

            var fileDir = Path.Combine(inDir, dirName);
            
            CopyAsset(platform, fileDir, NameConfig.AudioFactoryAbName);
            CopyAsset(platform, fileDir, NameConfig.AudioMixerAbName);
        }

        private static void CopyAsset(RuntimePlatform platform, string inDir, string abName)
        {
            var abSrcPath = Path.Combine(inDir, abName);

            var abDstPath = Path.Combine(Application.persistentDataPath, abName);
            // On Android, streaming assets sit inside the application archive, so they are read
            // through a WWW request rather than File.Copy. If the request reports an error,
            // nothing is written and nothing is thrown, and LoadAb later finds no file and skips
            // that bundle.
            if (platform == RuntimePlatform.Android)
            {
                var www = new WWW(abSrcPath);
                while (!www.isDone);
                if (string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(abDstPath,www.bytes);
                }
            }
            else
            {
                // Overwrites any earlier copy. A missing source file throws here, which leaves
                // Init uninitialised so it can be retried.
                File.Copy(abSrcPath, abDstPath, true);
            }
        }
        
        #endregion

        #region AssetBundle Reading

        private static void GetAssets()
        {
            LoadAb(NameConfig.AudioFactoryAbName,
                ab =>
                {
                    AudioPlayer = GetUObj<GameObject>(ab,NameConfig.AudioPlayer);
                    
                    // Styles
                    Styles[AudioPlayerStyle.Complex] = GetUObj<GameObject>(ab, NameConfig.ComplexStyle);
                    Styles[AudioPlayerStyle.Lite] = GetUObj<GameObject>(ab,NameConfig.LiteStyle);
                    Styles[AudioPlayerStyle.Simple] = GetUObj<GameObject>(ab,NameConfig.SimpleStyle);
                    
                    // The Loading asset is read as a LoadingCache for its sprite list. If that
                    // asset is absent, GetUObj returns null and reading Sprites throws.
                    Sprites = GetUObj<LoadingCache>(ab,NameConfig.Loading).Sprites;
                });
        }

        /// <summary>
        /// LoadAsset by name returns an untyped object, or null when the name is absent. The cast
        /// throws if the asset exists but is of another type.
        /// </summary>
        private static T GetUObj<T>(AssetBundle ab, string name) where T : UnityEngine.Object
        {
            var obj = ab.LoadAsset(name);
            if(obj == null) return null;
            return (T)obj;
        }

        /// <summary>
        /// The callback runs synchronously, before this method returns. It runs only when the mixer
        /// bundle file exists, loads without error and contains the mixer cache; otherwise it is
        /// never called.
        /// </summary>
        internal static void GetAudioMixer(Action<AudioMixerGroup> callback)
        {
            LoadAb(NameConfig.AudioMixerAbName,
                ab =>
                {
                    var cache = GetUObj<AudioMixerCache>(ab, NameConfig.AudioMixer);
                    if (cache)
                    {
                        callback?.Invoke(cache.MixerGroup);
                    }
                });
        }

        /// <summary>
        /// Does nothing when the copied file is absent or the load reports an error. In both cases
        /// the callback is skipped.
        /// </summary>
        private static void LoadAb(string abName, Action<AssetBundle> callback)
        {
            var path = Path.Combine(Application.persistentDataPath, abName);
            if (!File.Exists(path))
            {
                return;
            }
            
            // WWW expects a URL, so the absolute file path is turned into a file URI; for example,
            // spaces in the path become %20.
            var www = new WWW(new Uri(path).AbsoluteUri);
            while (!www.isDone);
            if (!string.IsNullOrEmpty(www.error))
            {
                return;
            }
            var ab = www.assetBundle;
            callback?.Invoke(ab);
            // Runs after the callback, so the callback must pull out every asset it needs.
            // Unload(false) frees the bundle but keeps the assets already loaded from it.
            ab.Unload(false);
        }
        #endregion
    }
}
