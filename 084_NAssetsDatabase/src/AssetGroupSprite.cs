/*
 * Binds the whole sprite list of a bundle asset onto a control. The bridge loads a GroupSprite,
 * and its list is kept in Sprites. A non-null Sprites marks the asset as flushed, and Clear resets
 * it when the asset is unloaded.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// Every sprite of one asset bundle (a pack), e.g. the frames of a sequence.
    /// </summary>
    public class AssetGroupSprite : AssetObject
    {
        [JsonIgnore]
        public List<Sprite> Sprites { get; private set; }

        public AssetGroupSprite()
        {
            ResCategory = Category.AssetBundle;
        }

        protected override void DoApplay(GameObject targetControl, Action success, Action error)
        {
            Bridge.Bind<GroupSprite>(targetControl, this, this, group =>
            {
                Sprites = group.Sprites;
                success?.Invoke();
            }, error);
        }

        /// <summary>
        /// Replaces the LocalPath test, because a group binding never sets LocalPath.
        /// </summary>
        public override bool IsFlushed => Sprites != null;

        protected override void Clear()
        {
            base.Clear();
            Sprites = null;
        }
    }
}
