/*
 * Wraps a TwoSprite icon's two sprite slots in AssetSprite properties. Assigning a valid asset
 * registers a callback on the target GameObject and applies the asset, and the callback puts the
 * loaded sprite into SpriteOne or SpriteTwo.
 */
using System;
using Inspector.UI;
using Newtonsoft.Json;
using NAssetsDatabase;
using MeldeLor.UI;
using UnityEngine;

namespace UICommon._3dpControl.TwoSprite
{
    [Serializable]
    public class TwoSpriteAsset
    {
        private readonly GameObject _target;
        private readonly MeldeLor.UI.TwoSprite _icon;
        private AssetSprite _assetOne = null;
        private AssetSprite _assetTwo = null;
        
        [JsonIgnore]
        public SpriteChanged OnSpriteChanged { get; private set; }

        public TwoSpriteAsset(GameObject target,MeldeLor.UI.TwoSprite icon)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            
            if (icon == null)
            {
                throw new ArgumentNullException("icon");
            }
            _target = target;
            _icon = icon;
            // Taken once from the icon at construction and not read from the icon again.
            OnSpriteChanged = icon.OnSpriteChanged;
        }

        public AssetSprite AssetOne
        {
            get { return _assetOne; }
            set
            {
                // A null or invalid asset is stored but never applied, so the icon's first sprite
                // stays as it was.
                _assetOne = value;
                if (_assetOne != null && _assetOne.IsValid)
                {
                    // The callback reads _assetOne when it runs, so a later reassignment changes
                    // which sprite lands in SpriteOne.
                    _assetOne.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null)
                            _icon.SpriteOne = _assetOne.Sprite;
                    }, () => { });
                    _assetOne.Apply();    
                }
            }
        }

        public AssetSprite AssetTwo
        {
            get { return _assetTwo; }
            set
            {
                _assetTwo = value;
                if (_assetTwo != null && _assetTwo.IsValid)
                {
                    // Mirrors AssetOne for the second slot, writing into SpriteTwo.
                    _assetTwo.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null)
                            _icon.SpriteTwo = _assetTwo.Sprite;
                    }, () => { });
                    _assetTwo.Apply();    
                }
            }
        }
    }
}
