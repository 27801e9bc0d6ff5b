/*
 * Wraps a Unity Selectable so its interaction states can be driven through an AssetSpriteBlock and
 * a ColorBlock. The constructor forces the sprite-swap transition and subscribes to both blocks.
 * Sprite changes land in the Selectable's spriteState and color changes in its colors, each by
 * copying the struct, editing one state and assigning it back. Each change is then re-raised
 * through OnSpriteValueChanged or OnColorValueChanged. A delayed AdjustColor coroutine, started at
 * construction and again whenever TranstionType is set, paints the normal color onto an Image on
 * the same object.
 */
using System;
using System.Collections;
using Common;
using Inspector.UI;
using Newtonsoft.Json;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;
using ColorBlock = MeldeLor.UI.ColorBlock;

namespace UICommon._3dpControl.ControlTransition
{
    /// <summary>
    ///     专门处理三维交互组件
    /// </summary>
    public class ControlSelectable
    {
        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="source">接收组件</param>
        public ControlSelectable([JetBrains.Annotations.NotNull] Selectable source)
        {
            // A null source is refused immediately because the members read _source without null
            // checks of their own.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            _source = source;
            // Every wrapped Selectable starts in SpriteSwap, whatever transition it had;
            // TranstionType can change it afterwards.
            _source.transition = Selectable.Transition.SpriteSwap; //现一律设置成贴图着色过渡模式
            // The sprite block is bound to the Selectable's own GameObject.
            AssetSpriteBlock = new AssetSpriteBlock(source.gameObject);
            AssetSpriteBlock.OnSpritePathChanged.AddListener(OnSpriteChanged);
            // ColorBlock already holds its default instance here, because property initializers
            // run before the constructor body. The defaults are white, 245/255 grey, 200/255 grey,
            // and 200/255 grey at alpha 128/255.
            ColorBlock.OnColorChangeEvent.AddListener(OnColorChanged);
            // Schedules AdjustColor so the Image receives the normal color after the half-second
            // delay.
            Task.CreateTask(AdjustColor(), true);
        }

        /// <summary>
        /// spriteState is a struct, so it is copied, one slot is changed, and the copy is assigned
        /// back; editing the copy alone would not reach the Selectable.
        /// </summary>
        private void OnSpriteChanged(Sprite sprite, TranstionStaus staus)
        {
            var spriteState = _source.spriteState;
            // Only the highlighted, pressed and disabled slots are set. Other states, Normal
            // included, leave spriteState as it was but are still forwarded below.
            switch (staus)
            {
                case TranstionStaus.HightLight:
                    spriteState.highlightedSprite = sprite;
                    break;
                case TranstionStaus.Press:
                    spriteState.pressedSprite = sprite;
                    break;
                case TranstionStaus.Disable:
                    spriteState.disabledSprite = sprite;
                    break;
            }

            _source.spriteState = spriteState;

            // ReSharper disable once PossiblyImpureMethodCallOnReadonlyVariable
            OnSpriteValueChanged?.Invoke(sprite, staus);
        }

        /// <summary>
        /// Same copy, edit, assign-back pattern for the colors struct. A state outside the four
        /// listed leaves the colors unchanged yet is still forwarded.
        /// </summary>
        private void OnColorChanged(Color color, TranstionStaus staus)
        {
            var colorblock = _source.colors;//着色组，组的作用就是一个Image的四种状态颜色显示

            switch (staus)
            {
                case TranstionStaus.Normal:
                    colorblock.normalColor = color;
                    break;
                case TranstionStaus.HightLight:
                    colorblock.highlightedColor = color;
                    break;
                case TranstionStaus.Press:
                    colorblock.pressedColor = color;
                    break;
                case TranstionStaus.Disable:
                    colorblock.disabledColor = color;
                    break;
            }

            _source.colors = colorblock;

            OnColorValueChanged?.Invoke(color, staus);
        }

        /// <summary>
        /// Waits half a second, then sets the canvas renderer of an Image on the same object to the
        /// Selectable's normal color.
        /// </summary>
        private IEnumerator AdjustColor()
        {
            yield return new WaitForSeconds(0.5f);

            // Because Unity overloads == for destroyed objects, this also stops when the
            // Selectable was destroyed during the wait.
            if (_source == null)
            {
                yield break;
            }

            var selfImage = _source.GetComponent<Image>();
            // Objects without an Image are left untouched.
            if (selfImage != null)
            {
                selfImage.canvasRenderer.SetColor(_source.colors.normalColor);
            }
        }

        /// <summary>
        /// Set once in the constructor; every property below reads or writes through it.
        /// </summary>
        private readonly Selectable _source;//交互性UI

        /// <summary>
        ///     这个主要是为了修改不同的UI组件里的字段，主要是是否可交互的字段名称命名不统一用这个方法对齐下
        /// </summary>
        [HideIn_Inspector]
        public Navigation.Mode NavigationMode
        {
            get { return _source.navigation.mode; }
            set
            {
                // navigation is a struct too, so the mode is changed on a copy that is then
                // assigned back.
                var nav = _source.navigation;
                nav.mode = value;
                _source.navigation = nav;
            }
        }

        public bool Interactable
        {
            get { return _source.interactable; }
            set { _source.interactable = value; }
        }

        public Selectable.Transition TranstionType
        {
            get { return _source.transition; }
            set
            {
                // A new transition re-runs AdjustColor after the same delay.
                _source.transition = value;
                Task.CreateTask(AdjustColor(), true);
            }
        }

        /// <summary>
        ///     交互态下采用的贴图集合，仅使用精灵过渡方式有效
        /// </summary>
        [InspectorLabel("交互贴图")]
        public AssetSpriteBlock AssetSpriteBlock { get; set; }

        /// <summary>
        ///     交互态下采用的着色集合，仅使用切换过渡方式有效
        /// </summary>
        [InspectorLabel("交互颜色")]
        public ColorBlock ColorBlock { get; set; } = new ColorBlock
        {
            NormalColor = new Color(1f, 1f, 1f, 1f),
            HightLightColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            PressColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f),
            DisableColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
        };

        /// <summary>
        ///     当交互态的一个状态下的贴图发生变化时，给外面的消息
        /// </summary>
        [JsonIgnore] public SpriteValueChange OnSpriteValueChanged = new SpriteValueChange();

        /// <summary>
        ///     当交互态的一个状态下的着色发生变化时，给外面的消息
        /// </summary>
        [JsonIgnore] public ColorChangeEvent OnColorValueChanged = new ColorChangeEvent();
    }
}
