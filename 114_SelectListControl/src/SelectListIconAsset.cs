/*
 * Holds the two sprite assets for the select list's radio and checkbox icons and writes each
 * loaded sprite into the list's TwoSprite. Assigning AssetRadio or AssetCheckbox stores the asset;
 * if it is valid, an apply callback tied to the target object is registered that copies its Sprite
 * into SpriteOne (radio) or SpriteTwo (checkbox), and it is applied at once. AllocSprite creates
 * empty assets only for slots that are still null.
 */
using System;
using NAssetsDatabase;
using UnityEngine;
using Inspector.UI;
using MeldeLor.UI;

namespace SelectListControl
{
    [Serializable]
    public class SelectListIconAsset
    {
        private readonly GameObject _target;
        private readonly TwoSprite _icon;

        [Newtonsoft.Json.JsonIgnore]
        public SpriteChanged OnSpriteChanged { get; private set; }
        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException before any
        /// field is set.
        /// </summary>
        public SelectListIconAsset(GameObject target,TwoSprite icon)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (icon == null)
            {
                throw new ArgumentNullException(nameof(icon));
            }
            _target = target;
            _icon = icon;
            OnSpriteChanged = icon.OnSpriteChanged;

        }

        private AssetSprite _assetRadio = null;
        private AssetSprite _assetCheckbox = null;

        public void AllocSprite()
        {
            // Fresh assets here go into the fields directly, bypassing the setters, so no callback
            // is registered and nothing is applied for them.
            _assetRadio = _assetRadio ?? new AssetSprite();
            _assetCheckbox = _assetCheckbox ?? new AssetSprite();
        }

        [InspectorLabel("单选图标")]
        public AssetSprite AssetRadio
        {
            get
            {

                return _assetRadio;
            }
            set
            {

                _assetRadio = value;
                // A null or invalid asset is still stored, but it is not applied, so the icon
                // keeps its previous sprite.
                if (_assetRadio != null && _assetRadio.IsValid)
                {
                    _assetRadio.SetApplyCallback(_target, () =>
                    {
                        // The callback reads the field when it runs, so it uses whatever asset the
                        // field holds at that moment.
                        if (_icon != null)
                            _icon.SpriteOne = _assetRadio.Sprite;
                    }, () => { });
                    _assetRadio.Apply();
                }
            }
        }

        [InspectorLabel("多选图标")]
        public AssetSprite AssetCheckbox
        {
            get
            {

                return _assetCheckbox;
            }
            set
            {

                _assetCheckbox = value;

                if (_assetCheckbox != null && _assetCheckbox.IsValid)
                {
                    _assetCheckbox.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null)
                            _icon.SpriteTwo = _assetCheckbox.Sprite;
                    }, () => { });
                    _assetCheckbox.Apply();

                }
            }
        }
    }
}
