using System;
using System.Collections.Generic;
using UnityEngine;

namespace MeldeLor.UI.Skin.Core
{
    /// <summary>
    /// Loads the sprites of a skin set, named by its identifier (e.g. "Button_@1x").
    /// </summary>
    public interface ISkinAssetLoader
    {
        /// <summary>
        /// Loads one sprite of the set and hands it to the callback.
        /// </summary>
        void Load(string identifier, string assetName, Action<Sprite> callback);

        /// <summary>
        /// Loads every sprite of the set and hands them to the callback.
        /// </summary>
        void Load(string identifier, Action<List<Sprite>> callback);
    }
}
