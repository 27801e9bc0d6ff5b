using MeldeLor.UI.Skin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// load local skin asset
    /// </summary>
    public class TextEditorLocalSkinAssetLoader : ISkinAssetLoader
    {
        /// <summary>
        /// load single asset
        /// </summary>
        /// <param name="identifier">边距拉伸属性</param>
        /// <param name="assetName">asset名</param>
        /// <param name="callback">回调方法</param>
        public void Load(string identifier, string assetName, Action<Sprite> callback)
        {
            // Loads from a Resources folder path; a missing asset yields null and that null is
            // still passed to the callback.
            string path = "GUIFactory/Controls/TextEditor/" + identifier + "/" + assetName;
            var sprite = Resources.Load<Sprite>(path);
            // The load still runs when callback is null; its result is dropped.
            if (callback == null) return;
            callback(sprite);
        }


        /// <summary>
        /// load all assets under path
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="callback"></param>
        public void Load(string identifier, Action<List<Sprite>> callback)
        {
            string path = "GUIFactory/Controls/TextEditor/" + identifier + "/";
            // Loads every sprite under the identifier folder; an empty folder gives an empty list,
            // not null.
            var sprites = Resources.LoadAll<Sprite>(path);
            var result = new List<Sprite>(sprites);
            if (callback == null) return;
            callback(result);
        }
    }
}
