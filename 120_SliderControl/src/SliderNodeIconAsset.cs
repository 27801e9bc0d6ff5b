/*
 * Binds four sprite assets to the circle and rectangle node icon sprites of a slider. The icon
 * shows these in its normal and disabled states. Each setter stores the asset. If the asset is
 * non-null and valid, the setter registers an apply callback on the target object that copies the
 * asset's Sprite into the matching icon field, then applies it at once. AllocSprite only fills
 * slots that are still null. It writes the fields directly, so the blank assets it creates get no
 * callback. SliderControl builds this object in OnAwake and calls AllocSprite in OnStart. The node
 * icon skin suite sets the four properties by name.
 */
using NAssetsDatabase;
using Newtonsoft.Json;
using MeldeLor.UI;
using System;
using UICommon.Inspector;

namespace SliderControl
{
    [Serializable]
    public class SliderNodeIconAsset
    {
        /// <summary>
        /// The object the apply callbacks are registered against.
        /// </summary>
        private UnityEngine.GameObject _target = null;
        private SliderNodeIcon _icon = null;

        /// <summary>
        /// The icon's own event, taken once at construction and not serialized.
        /// </summary>
        [JsonIgnore]
        internal SpriteChanged OnSpriteChanged { get; private set; }

        private AssetSprite _circleNormal = null;
        private AssetSprite _circleDisable = null;
        private AssetSprite _rectangleNormal = null;
        private AssetSprite _rectangleDisable = null;

        public SliderNodeIconAsset(UnityEngine.GameObject target, SliderNodeIcon icon)
        {
            if (target == null) { throw new ArgumentNullException(nameof(target)); }
            if (icon == null) { throw new ArgumentNullException(nameof(icon)); }

            _target = target;
            _icon = icon;
            OnSpriteChanged = icon.OnSpriteChanged;
        }

        /// <summary>
        /// Uses ?? so that repeat calls are harmless and assets set earlier are kept.
        /// </summary>
        public void AllocSprite()
        {
            _circleNormal = _circleNormal ?? new AssetSprite();
            _circleDisable = _circleDisable ?? new AssetSprite();
            _rectangleNormal = _rectangleNormal ?? new AssetSprite();
            _rectangleDisable = _rectangleDisable ?? new AssetSprite();
        }

        /// <summary>
        /// Example: assigning an invalid asset stores it but applies nothing, so the icon keeps its
        /// previous sprite. Assigning null clears the slot the same way.
        /// </summary>
        [InspectorLabel("圆形节点正常态")]
        public AssetSprite CircleNormal
        {
            get => _circleNormal;
            set
            {
                _circleNormal = value;
                if (_circleNormal != null && _circleNormal.IsValid)
                {
                    _circleNormal.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null) _icon.CircleNormalSprite = _circleNormal.Sprite;
                    }, () => {/* 这里没有什么可以还原的*/ });
                    _circleNormal?.Apply();
                }
            }
        }

        /// <summary>
        /// The same pattern as CircleNormal, but it writes the icon's CircleDisableSprite.
        /// </summary>
        [InspectorLabel("圆形节点禁用态")]
        public AssetSprite CircleDisable
        {
            get => _circleDisable;
            set
            {
                _circleDisable = value;
                if (_circleDisable != null && _circleDisable.IsValid)
                {
                    _circleDisable.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null) _icon.CircleDisableSprite = _circleDisable.Sprite;
                    }, () => {/* 这里没有什么可以还原的*/ });
                    _circleDisable?.Apply();
                }
            }
        }

        /// <summary>
        /// The same pattern as CircleNormal, but it writes the icon's RectangleNormalSprite.
        /// </summary>
        [InspectorLabel("条形节点正常态")]
        public AssetSprite RectangleNormal
        {
            get => _rectangleNormal;
            set
            {
                _rectangleNormal = value;
                if (_rectangleNormal != null && _rectangleNormal.IsValid)
                {
                    _rectangleNormal.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null) _icon.RectangleNormalSprite = _rectangleNormal.Sprite;
                    }, () => {/* 这里没有什么可以还原的*/ });
                    _rectangleNormal?.Apply();
                }
            }
        }

        /// <summary>
        /// The same pattern as CircleNormal, but it writes the icon's RectangleDisableSprite.
        /// </summary>
        [InspectorLabel("条形节点禁用态")]
        public AssetSprite RectangleDisable
        {
            get => _rectangleDisable;
            set
            {
                _rectangleDisable = value;
                if (_rectangleDisable != null && _rectangleDisable.IsValid)
                {
                    _rectangleDisable.SetApplyCallback(_target, () =>
                    {
                        if (_icon != null) _icon.RectangleDisableSprite = _rectangleDisable.Sprite;
                    }, () => {/* 这里没有什么可以还原的*/ });
                    _rectangleDisable?.Apply();
                }
            }
        }
    }
}
