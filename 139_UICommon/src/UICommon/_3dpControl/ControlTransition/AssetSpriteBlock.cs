/*
 * Holds the highlighted, pressed and disabled sprite assets for a control's transition states.
 * Assigning a valid asset registers an apply callback against the target GameObject and applies it
 * at once. That callback raises OnSpritePathChanged with the loaded sprite and the matching state.
 */
using System;
using Inspector.UI;
using Newtonsoft.Json;
using NAssetsDatabase;
using MeldeLor.UI;
using UnityEngine;
using TranstionStaus = MeldeLor.UI.TranstionStaus;

namespace UICommon._3dpControl.ControlTransition
{
    [Serializable]
    public class AssetSpriteBlock
    {
        /// <summary>
        /// 高亮态图片
        /// </summary>
        private AssetSprite _assetHighlight;

        /// <summary>
        /// 按压态
        /// </summary>
        private AssetSprite _assetPressed;

        /// <summary>
        /// 灰态
        /// </summary>
        private AssetSprite _assetDisable;

        /// <summary>
        /// Kept out of JSON, so only the three sprite assets are serialized; the constructor
        /// requires it to be non-null.
        /// </summary>
        [JsonIgnore]
        private readonly GameObject _target;
        
        [JsonIgnore]
        public SpriteValueChange OnSpritePathChanged = new SpriteValueChange();

        public AssetSpriteBlock(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            _target = target;
        }

        [InspectorLabel("<b>高亮态</b>")]
        public AssetSprite AssetHighlightSprite
        {
            get { return _assetHighlight; }
            set
            {
                // The value is stored even when it is null or invalid, but such a value is never
                // applied and raises no event.
                _assetHighlight = value;
                if (_assetHighlight != null && _assetHighlight.IsValid)
                {
                    _assetHighlight.SetApplyCallback(_target,
                        () => OnSpritePathChanged?.Invoke(_assetHighlight.Sprite, TranstionStaus.Highlight), () => { });
                    _assetHighlight.Apply();
                }
            }
        }

        [InspectorLabel("<b>按压态</b>")]
        public AssetSprite AssetPressedSprite
        {
            get { return _assetPressed; }
            set
            {
                _assetPressed = value;
                if (_assetPressed != null && _assetPressed.IsValid)
                {
                    _assetPressed.SetApplyCallback(_target,
                        () => OnSpritePathChanged?.Invoke(_assetPressed.Sprite, TranstionStaus.Pressed), () => { });
                    _assetPressed.Apply();
                }
            }
        }

        [InspectorLabel("<b>灰态</b>")]
        public AssetSprite AssetDisableSprite
        {
            get { return _assetDisable; }
            set
            {
                _assetDisable = value;
                if (_assetDisable != null && _assetDisable.IsValid)
                {
                    // Same pattern as the other two states, tagged Disabled.
                    _assetDisable.SetApplyCallback(_target,
                        () => OnSpritePathChanged?.Invoke(_assetDisable.Sprite, TranstionStaus.Disabled), () => { });
                    _assetDisable.Apply();
                }
            }
        }
    }
}
