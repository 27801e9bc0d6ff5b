/*
 * Describes a sprite request. The two Apply overloads pick the category: a bundle asset when an
 * asset name is given, otherwise a source pack. IsValid checks the fields that category needs, and
 * DoApplay asks Bridge to bind a Sprite to the target control. The loaded sprite is kept in
 * Sprite, which makes IsFlushed true until Clear resets it; JsonIgnore keeps it out of serialized
 * output.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase
{
    public class AssetSprite : AssetObject
    {
        [JsonIgnore]
        public Sprite   Sprite { get; private set; } = null;

        public AssetSprite()
        {
            ResCategory = Category.AssetBundle;
        }
        
        public override bool IsValid
        {
            get { 
                // AssetBundle needs both the pack and the asset name, Source needs only the pack,
                // and None or any other category is never valid.
                if (Category == Category.AssetBundle)
                    return !string.IsNullOrEmpty(PackIdentifier) && !string.IsNullOrEmpty(Asset); 
                else if (Category == Category.Source)
                    return !string.IsNullOrEmpty(PackIdentifier);
                else
                    return false;
            }
        }
        
        protected override void DoApplay(GameObject targetControl, Action success, Action error)
        {
            Bridge.Bind<Sprite>(targetControl, this, this, (sprite) =>
            {
                // Sprite is stored before success runs, so success handlers already see IsFlushed
                // as true.
                Sprite = sprite;
                success?.Invoke();
            }, error);
        }

        public override bool IsFlushed => Sprite != null;

        protected override void Clear()
        {
            base.Clear();
            Sprite = null;
        }

        public void Apply(string guid, string asset, ResStyle style = ResStyle.TwiceElement, LODLevel level = LODLevel.Lod0)
        {
            Apply(guid, asset, Category.AssetBundle, style, level);
        }
        
        public void Apply(string guid, ResStyle style = ResStyle.None, LODLevel level = LODLevel.Lod0)
        {
            Apply(guid, string.Empty, Category.Source, style, level);
        }
    }
}
