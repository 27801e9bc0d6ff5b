/*
 * Caches built-in assets for the menu controls, keyed by asset name. Initialize runs once and
 * synchronously loads the UITriangle sprite from an asset bundle under the streaming assets
 * folder; Get then looks assets up by name and type.
 */
using System;
using Autofac;
using Object = UnityEngine.Object;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace ContextMenuStrip
{
    /// <summary>
    /// 资源管理
    /// </summary>
    [Register(Singleton = true)]
    public class EBuiltinResources : IEBuiltinResources
    {
        // 已初始化
        private bool _bInitialzied = false;

        private readonly Dictionary<string, Object> _dicts = new Dictionary<string, Object>();

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // 是否初始化
            if (_bInitialzied) return;
            // Set before loading, so a second call returns early even if loading fails, and the
            // Add below never sees a duplicate key.
            _bInitialzied = true;

            string path;
            path = Path.Combine(Application.streamingAssetsPath,
                    "UIEditorControls/Builtin/ebuiltin_assets.ab");
            this.LoadSync(path, "UITriangle", (Sprite sprite) => _dicts.Add("UITriangle", sprite));
        }

        public T Get<T>(string asset) where T : Object
        {
            Object obj;
            // Returns null for an unknown name or when the stored object is not of type T.
            return _dicts.TryGetValue(asset, out obj) ? obj as T : null;
        }

        /// <summary>
        /// 读取资源
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="asset"></param>
        /// <param name="callback"></param>
        public void LoadSync<T>(string path, string asset, Action<T> callback, bool releactive = true)
            where T : UnityEngine.Object
        {
            T objAsset = default(T);
            // If the bundle cannot be opened, ab is null and the callback receives null.
            AssetBundle ab = AssetBundle.LoadFromFile(path);
            objAsset = ab?.LoadAsset<T>(asset);
            callback?.Invoke(objAsset);

            // Unload(false) frees the bundle but keeps assets already loaded from it, so the
            // cached sprite stays usable.
            ab?.Unload(false);
        }
    }
}
