/*
 * Keeps one AssetSprite per interaction state (normal, highlight, pressed, disable) for a target
 * GameObject and reports sprites through OnSpritePathChanged. Each property setter stores the new
 * AssetSprite. Only when it is non-null and IsValid does the setter register a callback bound to
 * the target, which reports the slot's sprite with its state, and then call Apply. AllocSprite
 * fills any empty slot with a new AssetSprite and, per its own note, must run before
 * deserialization. The target and the event are JsonIgnore, so they stay out of the JSON form.
 */
using System;
using Inspector.UI;
using Inspector;
using NAssetsDatabase;
using Newtonsoft.Json;
using MeldeLor.UI;
using UnityEngine;

namespace UICommon._3dpControl.ControlTransition
{
    /// <summary>
    ///     资源引用使用四块块贴图的块
    /// </summary>
    [Serializable]
    public class AssetSpriteFourBlock
    {
        /// <summary>
        /// The four state slots start null; AllocSprite or the matching setter gives them a value,
        /// and the getters return null until then.
        /// </summary>
        private AssetSprite _assetNormal;
        private AssetSprite _assetHighlight;
        private AssetSprite _assetPressed;
        private AssetSprite _assetDisable;

        /// <summary>
        /// Object every apply callback is bound to; fixed at construction and never null.
        /// </summary>
        [JsonIgnore] private readonly GameObject _target;

        //accompanyColors顺序为normal highlight press disable
        [JsonIgnore] public SpriteValueChange OnSpritePathChanged = new SpriteValueChange(); // 1 Select 2 HightLight 3 Press 4 Disable


        public AssetSpriteFourBlock(GameObject target)
        {
            // A null target is rejected at once, so every later SetApplyCallback call gets a real
            // GameObject.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            _target = target;
        }

        /// <summary>
        ///     分配资源，此方法必须在反序列化之前调用
        /// </summary>
        public void AllocSprite()
        {
            // ReSharper disable once NullCoalescingConditionIsAlwaysNotNullAccordingToAPIContract
            // ReSharper disable once CanExpressionBeSimplified
            _assetNormal = _assetNormal ?? new AssetSprite();
            // ReSharper disable once NullCoalescingConditionIsAlwaysNotNullAccordingToAPIContract
            _assetHighlight = _assetHighlight ?? new AssetSprite();
            // ReSharper disable once NullCoalescingConditionIsAlwaysNotNullAccordingToAPIContract
            _assetPressed = _assetPressed ?? new AssetSprite();
            // ReSharper disable once NullCoalescingConditionIsAlwaysNotNullAccordingToAPIContract
            _assetDisable = _assetDisable ?? new AssetSprite();
        }

        /// <summary>
        /// Normal-state sprite. Setting it to null or to an invalid AssetSprite only stores the
        /// value; no callback is registered and nothing is applied.
        /// </summary>
        [InspectorLabel("<b>常态</b>")]
        public AssetSprite AssetNormalSprite
        {
            get { return _assetNormal; }
            set
            {
                _assetNormal = value;
                if (_assetNormal != null && _assetNormal.IsValid)
                {
                    // The lambda reads the _assetNormal field when it runs, not the value passed
                    // in, so if the slot is replaced later the newer sprite is reported. The
                    // second callback is left empty.
                    _assetNormal.SetApplyCallback(_target, () =>
                    {
                        // ReSharper disable once UseNullPropagation
                        // ReSharper disable once ImplicitlyCapturedClosure
                        if (OnSpritePathChanged != null)
                        {
                            // Listeners tell the four states apart only by this second argument,
                            // here TranstionStaus.Normal.
                            OnSpritePathChanged.Invoke(_assetNormal.Sprite, TranstionStaus.Normal);
                        }
                    }, () =>
                    {
                    });
                    // Keep this after SetApplyCallback so the callback is already registered when
                    // Apply runs.
                    _assetNormal.Apply();
                }
            }
        }

        /// <summary>
        /// Highlight-state sprite; same store, validity check, register and apply sequence as the
        /// normal slot, reporting TranstionStaus.HightLight.
        /// </summary>
        [InspectorLabel("<b>高亮态</b>")]
        public AssetSprite AssetHighlightSprite
        {
            get { return _assetHighlight; }
            set
            {
                _assetHighlight = value;
                if (_assetHighlight != null && _assetHighlight.IsValid)
                {
                    _assetHighlight.SetApplyCallback(_target, () =>
                  {
                      // ReSharper disable once UseNullPropagation
                      // ReSharper disable once ImplicitlyCapturedClosure
                      if (OnSpritePathChanged != null)
                      {
                          OnSpritePathChanged.Invoke(_assetHighlight.Sprite, TranstionStaus.HightLight);
                      }
                  }, () =>
                  {
                  });
                    _assetHighlight.Apply();
                }
            }
        }

        /// <summary>
        /// Pressed-state sprite; same sequence as the normal slot, reporting TranstionStaus.Press.
        /// </summary>
        [InspectorLabel("<b>按压态</b>")]
        public AssetSprite AssetPressedSprite
        {
            get { return _assetPressed; }
            set
            {
                _assetPressed = value;
                if (_assetPressed != null && _assetPressed.IsValid)
                {
                    _assetPressed.SetApplyCallback(_target, () =>
                    {
                        // ReSharper disable once UseNullPropagation
                        // ReSharper disable once ImplicitlyCapturedClosure
                        if (OnSpritePathChanged != null)
                        {
                            OnSpritePathChanged.Invoke(_assetPressed.Sprite, TranstionStaus.Press);
                        }
                    }, () =>
                    {
                    });

                    _assetPressed.Apply();
                }
            }
        }

        /// <summary>
        /// Disabled-state sprite; same sequence as the normal slot, reporting
        /// TranstionStaus.Disable.
        /// </summary>
        [InspectorLabel("<b>灰态</b>")]
        public AssetSprite AssetDisableSprite
        {
            get { return _assetDisable; }
            set
            {
                _assetDisable = value;
                if (_assetDisable != null && _assetDisable.IsValid)
                {
                    _assetDisable.SetApplyCallback(_target, () =>
                    {
                        // ReSharper disable once UseNullPropagation
                        // ReSharper disable once ImplicitlyCapturedClosure
                        if (OnSpritePathChanged != null)
                        {
                            OnSpritePathChanged.Invoke(_assetDisable.Sprite, TranstionStaus.Disable);
                        }
                    }, () =>
                    {
                    });

                    _assetDisable.Apply();
                }
            }
        }
    }
}
