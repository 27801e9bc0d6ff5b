using System;
using System.Collections.Generic;
using UnityEngine;

namespace MeldeLor.UI.Skin.Core
{
    /// <summary>
    /// Loads skin sprites for the local skin suites. A skin set is the Resources folder
    /// "GUIFactory/Controls/&lt;identifier&gt;/"; a sprite is found there by its asset name. Loading is
    /// synchronous, so the callback has run when Load returns; a missing sprite is passed on as null.
    /// </summary>
    public static class SkinSuiteUtility
    {
        public const string SkinRoot = "GUIFactory/Controls/";

        public static void Load(string identifier, string assetName, Action<Sprite> callback)
        {
            var sprite = Resources.Load<Sprite>(SkinRoot + identifier + "/" + assetName);
            if (sprite == null)
            {
                Debug.LogWarning("skin sprite not found: " + identifier + "/" + assetName);
            }
            callback?.Invoke(sprite);
        }

        /// <summary>
        /// Every sprite of the set, in name order (the frames of an animation).
        /// </summary>
        public static void Load(string identifier, Action<List<Sprite>> callback)
        {
            var sprites = new List<Sprite>(Resources.LoadAll<Sprite>(SkinRoot + identifier));
            sprites.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            callback?.Invoke(sprites);
        }
    }
}
