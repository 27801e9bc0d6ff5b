/*
 * Exposes a horizontal scroll bar as a control registered under IControl with the key
 * "HorizontalScrollBarControl". It holds five numeric settings and eighteen sprite paths, and any
 * of them can be assigned before or after the control wakes. Each setter first stores its value in
 * a backing field and passes it on only once the child references have been found; until then the
 * field is the only record of it. OnAwake finds the HorizontalScrollBar component and the
 * background, handler, left and right buttons with their images by child path, then
 * SetHorizontalScrollBar sends every stored value through that same route. Sprite paths go to an
 * AssetRegistHolder attached to the GameObject, together with a callback that writes the sprite
 * into an Image or into a Button's SpriteState.
 */
using Autofac;
using UnityEngine;
using UnityEngine.UI;
using Common._3dpControl;
using NAssetsDatabase.Common;

namespace HorizontalScrollBarControl
{
    /// <summary>
    /// 横向滚动条控件
    /// </summary>
    [Register(typeof(IControl), "HorizontalScrollBarControl")]
    public class HorizontalScrollBarControl : Control
    {
        /// <summary>
        /// 背景高亮的精灵资源
        /// </summary>
        private const int BACK_GROUND_HIGH_LIGHTED = 0;

        /// <summary>
        /// 背景已按下的精灵资源
        /// </summary>
        private const int BACK_GROUND_PRESSED = 1;

        /// <summary>
        /// 背景禁用的精灵资源
        /// </summary>
        private const int BACK_GROUND_DISABLED = 2;

        /// <summary>
        /// 滑块高亮的精灵资源
        /// </summary>
        private const int HANDLER_HIGH_LIGHTED = 3;

        /// <summary>
        /// 滑块已按下的精灵资源
        /// </summary>
        private const int HANDLER_PRESSED = 4;

        /// <summary>
        /// 滑块禁用的精灵资源
        /// </summary>
        private const int HANDLER_DISABLED = 5;

        /// <summary>
        /// 减按钮高亮的精灵资源
        /// </summary>
        private const int LEFT_HIGH_LIGHTED = 6;

        /// <summary>
        /// 减按钮已按下的精灵资源
        /// </summary>
        private const int LEFT_PRESSED = 7;

        /// <summary>
        /// 减按钮禁用的精灵资源
        /// </summary>
        private const int LEFT_DISABLED = 8;

        /// <summary>
        /// 加按钮高亮的精灵资源
        /// </summary>
        private const int RIGHT_HIGH_LIGHTED = 9;

        /// <summary>
        /// 加按钮已按下的精灵资源
        /// </summary>
        private const int RIGHT_PRESSED = 10;

        /// <summary>
        /// 加按钮禁用的精灵资源
        /// </summary>
        private const int RIGHT_DISABLED = 11;

        /// <summary>
        /// 滚动条最小值
        /// </summary>
        private float _minScrollValue = 0;

        /// <summary>
        /// 滚动条最大值
        /// </summary>
        private float _maxScrollValue = 100;

        /// <summary>
        /// 滚动条的滚动值
        /// </summary>
        private float _scrollValue = 0;

        /// <summary>
        /// 移动单位
        /// </summary>
        private float _pageSize = 10;

        /// <summary>
        /// 点击左右方向按钮的移动单位
        /// </summary>
        private float _lineSize = 1;

        /// <summary>
        /// 背景正常状态的路径
        /// </summary>
        private string _backgroundNormalSpritePath;

        /// <summary>
        /// 背景高亮状态的路径
        /// </summary>
        private string _backgroundHighlightedSpritePath;

        /// <summary>
        /// 背景按下状态的路径
        /// </summary>
        private string _backgroundPressedSpritePath;

        /// <summary>
        /// 背景禁用状态的路径
        /// </summary>
        private string _backgroundDisabledSpritePath;

        /// <summary>
        /// 滑块正常状态的路径
        /// </summary>
        private string _handlerNormalSpritePath;

        /// <summary>
        /// 滑块高亮状态的路径
        /// </summary>
        private string _handlerHighlightedSpritePath;

        /// <summary>
        /// 滑块按下状态的路径
        /// </summary>
        private string _handlerPressedSpritePath;

        /// <summary>
        /// 滑块禁用状态的路径
        /// </summary>
        private string _handlerDisabledSpritePath;

        /// <summary>
        /// 左按钮正常状态的路径
        /// </summary>
        private string _leftButtonNormalSpritePath;

        /// <summary>
        /// 左按钮高亮状态的路径
        /// </summary>
        private string _leftButtonHighlightedSpritePath;

        /// <summary>
        /// 左按钮按下状态的路径
        /// </summary>
        private string _leftButtonrPressedSpritePath;

        /// <summary>
        /// 左按钮禁用状态的路径
        /// </summary>
        private string _leftButtonDisabledSpritePath;

        /// <summary>
        /// 右按钮正常状态的路径
        /// </summary>
        private string _rightButtonNormalSpritePath;

        /// <summary>
        /// 右按钮高亮状态的路径
        /// </summary>
        private string _rightButtonHighlightedSpritePath;

        /// <summary>
        /// 右按钮按下状态的路径
        /// </summary>
        private string _rightButtonrPressedSpritePath;

        /// <summary>
        /// 右按钮禁用状态的路径
        /// </summary>
        private string _rightButtonDisabledSpritePath;

        /// <summary>
        /// 左按钮箭头的路径
        /// </summary>
        private string _leftArrowSpritePath;

        /// <summary>
        /// 右按钮箭头的路径
        /// </summary>
        private string _rightArrowSpritePath;

        /// <summary>
        /// 组件脚本
        /// </summary>
        private HorizontalScrollBar _horizontalScrollBar;

        /// <summary>
        /// 背景按钮的组件
        /// </summary>
        private Button _background;

        /// <summary>
        /// 背景图片组件
        /// </summary>
        private Image _backgroundImage;

        /// <summary>
        /// 滑块按钮的组件
        /// </summary>
        private Button _handler;

        /// <summary>
        /// 滑块图片组件
        /// </summary>
        private Image _handlerImage;

        /// <summary>
        /// 左按钮的组件
        /// </summary>
        private Button _leftButton;

        /// <summary>
        /// 左按钮的背景图片组件
        /// </summary>
        private Image _leftButonImage;

        /// <summary>
        /// 右按钮的组件
        /// </summary>
        private Button _rightButton;

        /// <summary>
        /// 右按钮的背景图片组件
        /// </summary>
        private Image _rightButtonImage;

        /// <summary>
        /// 左按钮的图标图片组件
        /// </summary>
        private Image _leftArrowImage;

        /// <summary>
        /// 右按钮的图标图片组件
        /// </summary>
        private Image _rightArrowImage;

        #region 公共属性

        /// <summary>
        /// 滚动条最小值
        /// </summary>
        public float MinScrollValue
        {
            // Returns the backing field, not the component's own minimum, so a minimum the
            // component changes by itself would not show up here.
            get { return _minScrollValue; }
            set
            {
                // The field is written before the guard, so a value set before OnAwake is kept and
                // applied later by SetHorizontalScrollBar. No check against MaxScrollValue is made
                // here.
                _minScrollValue = value;
                // Before OnAwake the component reference is still null, so the setter stops here
                // and the value waits in the field.
                if (null == gameObject || null == _horizontalScrollBar)
                {
                    return;
                }

                // Only this forward reaches the live component; later reads still come from the
                // field.
                _horizontalScrollBar.MinScrollValue = value;
            }
        }

        /// <summary>
        /// 滚动条最大值
        /// </summary>
        public float MaxScrollValue
        {
            // Like MinScrollValue, this returns the stored field rather than asking the component.
            get { return _maxScrollValue; }
            set
            {
                // Stored first for the same reason as the minimum; no ordering check against
                // MinScrollValue is done, so the pair is passed on exactly as given.
                _maxScrollValue = value;
                if (null == gameObject || null == _horizontalScrollBar)
                {
                    return;
                }

                // Forwarded only after OnAwake has found the component.
                _horizontalScrollBar.MaxScrollValue = value;
            }
        }

        /// <summary>
        /// 滚动条的滚动值
        /// </summary>
        public float ScrollValue
        {
            // After OnAwake this reads the component's own ScrollValue rather than the field, so
            // it reports whatever value the component now holds. Before that it falls back to the
            // last assigned value.
            get { return null == _horizontalScrollBar ? _scrollValue : _horizontalScrollBar.ScrollValue; }
            set
            {
                // Once the component exists the getter no longer reads this field. It is kept so
                // SetHorizontalScrollBar can send a value assigned before OnAwake.
                _scrollValue = value;
                if (null == gameObject || null == _horizontalScrollBar)
                {
                    return;
                }

                // No clamping to the min and max range happens in this class; any limiting is left
                // to the component.
                _horizontalScrollBar.ScrollValue = value;
            }
        }

        /// <summary>
        /// 移动单位
        /// </summary>
        public float PageSize
        {
            // Returns the stored field, as the other numeric getters except ScrollValue do.
            get { return _pageSize; }
            set
            {
                // Stored and forwarded like the range values. There is no sign or zero check, so a
                // value such as 0 or -5 reaches the component unchanged.
                _pageSize = value;
                if (null == gameObject || null == _horizontalScrollBar)
                {
                    return;
                }

                // Passed on only once the component reference has been found in OnAwake.
                _horizontalScrollBar.PageSize = value;
            }
        }

        /// <summary>
        /// 点击左右方向按钮的移动单位
        /// </summary>
        public float LineSize
        {
            // Returns the stored field, not the component's value.
            get { return _lineSize; }
            set
            {
                // The step used by the left and right buttons is handled like PageSize: stored,
                // then forwarded without validation.
                _lineSize = value;
                if (null == gameObject || null == _horizontalScrollBar)
                {
                    return;
                }

                _horizontalScrollBar.LineSize = value;
            }
        }

        /// <summary>
        /// 背景正常状态的路径
        /// </summary>
        public string BackgroundNormalSpritePath
        {
            // Returns the last assigned path, even if no sprite has been bound for it yet.
            get { return _backgroundNormalSpritePath; }
            set
            {
                // The path is stored even when the guard below returns, so SetHorizontalScrollBar
                // can bind it after OnAwake.
                _backgroundNormalSpritePath = value;
                // The normal sprite is the Image's own sprite rather than a SpriteState slot, so
                // this setter needs both the Button and its Image. A null path returns after
                // storing, leaving the transition and any earlier binding as they were, so
                // assigning null does not clear a sprite.
                if (null == _background || null == _backgroundImage || null == _backgroundNormalSpritePath)
                {
                    return;
                }

                // SpriteSwap makes the Button show its SpriteState sprites for each state, in
                // place of whatever transition it had. Every sprite setter for this button sets
                // it, so whichever path is applied first switches the mode.
                _background.transition = Selectable.Transition.SpriteSwap;
                // The holder is fetched through Attach on each assignment instead of being kept in
                // a field. Each setter below does the same with this control's GameObject.
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Here the Image component itself is the first argument, while the other states of
                // this button pass numeric constants. Those sprites live in the Button's
                // SpriteState, not in an Image.
                assetRegistHolder.Bind<Sprite>(_backgroundImage,
                    value,
                    (sprite) => _backgroundImage.sprite = sprite);
            }
        }

        /// <summary>
        /// 背景高亮状态的路径
        /// </summary>
        public string BackgroundHighlightedSpritePath
        {
            // Returns the stored path whether or not it has been bound.
            get { return _backgroundHighlightedSpritePath; }
            set
            {
                _backgroundHighlightedSpritePath = value;
                // Only the Button is required here, because this sprite goes into its SpriteState,
                // not into the Image.
                if (null == _background || null == _backgroundHighlightedSpritePath)
                {
                    return;
                }

                _background.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // The numeric keys run from 0 to 11, three per part (highlighted, pressed,
                // disabled) for background, handler, left and right. This gives each of the twelve
                // SpriteState slots its own key; background highlighted is 0.
                assetRegistHolder.Bind<Sprite>(BACK_GROUND_HIGH_LIGHTED,
                    value,
                    (sprite) =>
                    {
                        // SpriteState is a struct returned by value, so changing a field of the
                        // returned copy would not reach the Button. The callback reads the whole
                        // struct, changes one sprite and assigns it back.
                        var rect = _background.spriteState;
                        rect.highlightedSprite = sprite;
                        // Assigning the copy back keeps the other slots, such as pressed or
                        // disabled, only because they were read into the same copy just before.
                        _background.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 背景按下状态的路径
        /// </summary>
        public string BackgroundPressedSpritePath
        {
            // Returns the stored path.
            get { return _backgroundPressedSpritePath; }
            set
            {
                _backgroundPressedSpritePath = value;
                // As with highlighted, only the Button is needed; a null path stops after storing.
                if (null == _background || null == _backgroundPressedSpritePath)
                {
                    return;
                }

                _background.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 1 marks the background pressed slot.
                assetRegistHolder.Bind<Sprite>(BACK_GROUND_PRESSED,
                    value,
                    (sprite) =>
                    {
                        // The same copy, change, assign-back pattern on the background's
                        // SpriteState, here for the pressed slot.
                        var rect = _background.spriteState;
                        rect.pressedSprite = sprite;
                        _background.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 背景禁用状态的路径
        /// </summary>
        public string BackgroundDisabledSpritePath
        {
            // Returns the stored path.
            get { return _backgroundDisabledSpritePath; }
            set
            {
                _backgroundDisabledSpritePath = value;
                // Requires only the background Button, since the disabled sprite lives in its
                // SpriteState.
                if (null == _background || null == _backgroundDisabledSpritePath)
                {
                    return;
                }

                _background.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 2 marks the background disabled slot, the last of the three background keys.
                assetRegistHolder.Bind<Sprite>(BACK_GROUND_DISABLED,
                    value,
                    (sprite) =>
                    {
                        var rect = _background.spriteState;
                        // Only disabledSprite changes in the copy; the other slots are written
                        // back as they were read.
                        rect.disabledSprite = sprite;
                        _background.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 滑块正常状态的路径
        /// </summary>
        public string HandlerNormalSpritePath
        {
            // Returns the stored path.
            get { return _handlerNormalSpritePath; }
            set
            {
                _handlerNormalSpritePath = value;
                // Like the background normal sprite, the handler's normal sprite goes into its
                // Image, so both the handler Button and its Image must exist.
                if (null == _handler || null == _handlerImage || null == _handlerNormalSpritePath)
                {
                    return;
                }

                // The handler is a Button of its own, separate from the background, so it needs
                // its own SpriteSwap switch.
                _handler.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // The handler Image is the first argument here, matching the background normal
                // setter.
                assetRegistHolder.Bind<Sprite>(_handlerImage,
                    value,
                    (sprite) => _handlerImage.sprite = sprite);
            }
        }

        /// <summary>
        /// 滑块高亮状态的路径
        /// </summary>
        public string HandlerHighlightedSpritePath
        {
            // Returns the stored path.
            get { return _handlerHighlightedSpritePath; }
            set
            {
                _handlerHighlightedSpritePath = value;
                // Only the handler Button is required for its SpriteState slots.
                if (null == _handler || null == _handlerHighlightedSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 3 starts the handler's group of three keys.
                assetRegistHolder.Bind<Sprite>(HANDLER_HIGH_LIGHTED,
                    value,
                    (sprite) =>
                    {
                        // Copies the handler's SpriteState, sets highlighted, and writes the
                        // struct back.
                        var rect = _handler.spriteState;
                        rect.highlightedSprite = sprite;
                        _handler.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 滑块按下状态的路径
        /// </summary>
        public string HandlerPressedSpritePath
        {
            // Returns the stored path.
            get { return _handlerPressedSpritePath; }
            set
            {
                _handlerPressedSpritePath = value;
                if (null == _handler || null == _handlerPressedSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 4 marks the handler pressed slot.
                assetRegistHolder.Bind<Sprite>(HANDLER_PRESSED,
                    value,
                    (sprite) =>
                    {
                        // Same copy-and-assign-back on the handler, for the pressed slot.
                        var rect = _handler.spriteState;
                        rect.pressedSprite = sprite;
                        _handler.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 滑块禁用状态的路径
        /// </summary>
        public string HandlerDisabledSpritePath
        {
            // Returns the stored path.
            get { return _handlerDisabledSpritePath; }
            set
            {
                _handlerDisabledSpritePath = value;
                if (null == _handler || null == _handlerDisabledSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 5 marks the handler disabled slot.
                assetRegistHolder.Bind<Sprite>(HANDLER_DISABLED,
                    value,
                    (sprite) =>
                    {
                        // Only disabledSprite changes; the other handler slots are written back
                        // unchanged.
                        var rect = _handler.spriteState;
                        rect.disabledSprite = sprite;
                        _handler.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 左按钮正常状态的路径
        /// </summary>
        public string LeftButtonNormalSpritePath
        {
            // Returns the stored path.
            get { return _leftButtonNormalSpritePath; }
            set
            {
                _leftButtonNormalSpritePath = value;
                // The left button's normal sprite is written into _leftButonImage, so both that
                // Image and the Button must exist before binding.
                if (null == _leftButton || null == _leftButonImage || null == _leftButtonNormalSpritePath)
                {
                    return;
                }

                // Switches the left button to SpriteSwap, as each of its state setters does.
                _leftButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                assetRegistHolder.Bind<Sprite>(_leftButonImage,
                    value,
                    (sprite) => _leftButonImage.sprite = sprite);
            }
        }

        /// <summary>
        /// 左按钮高亮状态的路径
        /// </summary>
        public string LeftButtonHighlightedSpritePath
        {
            // Returns the stored path.
            get { return _leftButtonHighlightedSpritePath; }
            set
            {
                _leftButtonHighlightedSpritePath = value;
                // Only the left Button is needed, since this slot is in its SpriteState.
                if (null == _leftButton || null == _leftButtonHighlightedSpritePath)
                {
                    return;
                }

                _leftButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 6 starts the left button's group of three keys.
                assetRegistHolder.Bind<Sprite>(LEFT_HIGH_LIGHTED,
                    value,
                    (sprite) =>
                    {
                        // The left button's SpriteState is copied, changed and assigned back like
                        // the others.
                        var rect = _leftButton.spriteState;
                        rect.highlightedSprite = sprite;
                        _leftButton.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 左按钮按下状态的路径
        /// </summary>
        public string LeftButtonrPressedSpritePath
        {
            // Returns the stored path of the pressed state.
            get { return _leftButtonrPressedSpritePath; }
            set
            {
                _leftButtonrPressedSpritePath = value;
                // A null path stops after storing, so an earlier pressed sprite stays in place.
                if (null == _leftButton || null == _leftButtonrPressedSpritePath)
                {
                    return;
                }

                _leftButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 7 marks the left pressed slot.
                assetRegistHolder.Bind<Sprite>(LEFT_PRESSED,
                    value,
                    (sprite) =>
                    {
                        var rect = _leftButton.spriteState;
                        rect.pressedSprite = sprite;
                        _leftButton.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 左按钮禁用状态的路径
        /// </summary>
        public string LeftButtonDisabledSpritePath
        {
            // Returns the stored path.
            get { return _leftButtonDisabledSpritePath; }
            set
            {
                _leftButtonDisabledSpritePath = value;
                // Only the left Button is required for its disabled slot.
                if (null == _leftButton || null == _leftButtonDisabledSpritePath)
                {
                    return;
                }

                _leftButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 8 marks the left disabled slot.
                assetRegistHolder.Bind<Sprite>(LEFT_DISABLED,
                    value,
                    (sprite) =>
                    {
                        // Only disabledSprite changes before the struct is written back.
                        var rect = _leftButton.spriteState;
                        rect.disabledSprite = sprite;
                        _leftButton.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 右按钮正常状态的路径
        /// </summary>
        public string RightButtonNormalSpritePath
        {
            // Returns the stored path.
            get { return _rightButtonNormalSpritePath; }
            set
            {
                _rightButtonNormalSpritePath = value;
                // The right button's normal sprite goes into its Image, so both references must be
                // present.
                if (null == _rightButton || null == _rightButtonImage || null == _rightButtonNormalSpritePath)
                {
                    return;
                }

                // Switches the right button to SpriteSwap, as each of its state setters does.
                _rightButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                assetRegistHolder.Bind<Sprite>(_rightButtonImage,
                    value,
                    (sprite) => _rightButtonImage.sprite = sprite);
            }
        }

        /// <summary>
        /// 右按钮高亮状态的路径
        /// </summary>
        public string RightButtonHighlightedSpritePath
        {
            // Returns the stored path.
            get { return _rightButtonHighlightedSpritePath; }
            set
            {
                _rightButtonHighlightedSpritePath = value;
                // Only the right Button is needed for this SpriteState slot.
                if (null == _rightButton || null == _rightButtonHighlightedSpritePath)
                {
                    return;
                }

                _rightButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 9 starts the right button's group of three keys.
                assetRegistHolder.Bind<Sprite>(RIGHT_HIGH_LIGHTED,
                    value,
                    (sprite) =>
                    {
                        // The right button's SpriteState is copied, given the highlighted sprite
                        // and assigned back.
                        var rect = _rightButton.spriteState;
                        rect.highlightedSprite = sprite;
                        _rightButton.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 右按钮按下状态的路径
        /// </summary>
        public string RightButtonrPressedSpritePath
        {
            // Returns the stored path of the pressed state.
            get { return _rightButtonrPressedSpritePath; }
            set
            {
                _rightButtonrPressedSpritePath = value;
                // A null path stops after storing, so the previous pressed sprite stays.
                if (null == _rightButton || null == _rightButtonrPressedSpritePath)
                {
                    return;
                }

                _rightButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 10 marks the right pressed slot.
                assetRegistHolder.Bind<Sprite>(RIGHT_PRESSED,
                    value,
                    (sprite) =>
                    {
                        var rect = _rightButton.spriteState;
                        rect.pressedSprite = sprite;
                        _rightButton.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 右按钮禁用状态的路径
        /// </summary>
        public string RightButtonDisabledSpritePath
        {
            // Returns the stored path.
            get { return _rightButtonDisabledSpritePath; }
            set
            {
                _rightButtonDisabledSpritePath = value;
                // Only the right Button is required.
                if (null == _rightButton || null == _rightButtonDisabledSpritePath)
                {
                    return;
                }

                _rightButton.transition = Selectable.Transition.SpriteSwap;
                var assetRegistHolder = AssetRegistHolder.Attach(gameObject);
                // Key 11, the last of the twelve SpriteState keys, marks the right disabled slot.
                assetRegistHolder.Bind<Sprite>(RIGHT_DISABLED,
                    value,
                    (sprite) =>
                    {
                        // Only disabledSprite changes in the copy that is written back.
                        var rect = _rightButton.spriteState;
                        rect.disabledSprite = sprite;
                        _rightButton.spriteState = rect;
                    });
            }
        }

        /// <summary>
        /// 左按钮箭头的路径
        /// </summary>
        public string LeftArrowSpritePath
        {
            // Returns the stored icon path.
            get { return _leftArrowSpritePath; }
            set
            {
                _leftArrowSpritePath = value;
                // The arrow icon is a plain Image with no Button of its own, so only the Image is
                // required and no transition is changed.
                if (null == _leftArrowImage || null == _leftArrowSpritePath)
                {
                    return;
                }

                var arrowImageRt = (RectTransform) _leftArrowImage.transform;
                // Only the z part of the rotation quaternion is tested. A 180° turn about z gives
                // (0,0,1,0), so z is 1 and the icon is reset to identity; a turn purely about x or
                // y keeps z at 0 and is left alone.
                if (0.0f != arrowImageRt.localRotation.z)
                {
                    arrowImageRt.localRotation = Quaternion.identity;
                }

                // This is the same holder type the other setters use, written with its namespace.
                // The Image is the first argument, as with the normal-state sprites.
                var assetRegistDictionary = NAssetsDatabase.Common.AssetRegistHolder.Attach(gameObject);
                assetRegistDictionary.Bind<Sprite>(_leftArrowImage,
                    value,
                    (sprite) => _leftArrowImage.sprite = sprite);
            }
        }

        /// <summary>
        /// 右按钮箭头的路径
        /// </summary>
        public string RightArrowSpritePath
        {
            // Returns the stored icon path.
            get { return _rightArrowSpritePath; }
            set
            {
                _rightArrowSpritePath = value;
                // Like the left arrow, this needs only the icon Image.
                if (null == _rightArrowImage || null == _rightArrowSpritePath)
                {
                    return;
                }

                // The same z-only check as the left arrow: whenever a sprite path is applied, an
                // icon turned about z is reset to identity.
                var arrowImageRt = (RectTransform) _rightArrowImage.transform;
                if (0.0f != arrowImageRt.localRotation.z)
                {
                    arrowImageRt.localRotation = Quaternion.identity;
                }

                // Binds the right icon sprite through the holder on this GameObject.
                var assetRegistDictionary = NAssetsDatabase.Common.AssetRegistHolder.Attach(gameObject);
                assetRegistDictionary.Bind<Sprite>(_rightArrowImage,
                    value,
                    (sprite) => _rightArrowImage.sprite = sprite);
            }
        }

        #endregion

        /// <summary>
        /// Collects all child references and then applies every value stored so far.
        /// </summary>
        protected override void OnAwake()
        {
            // The base OnAwake runs before any lookup.
            base.OnAwake();
            var tmpTransform = gameObject.transform;
            // The component is taken from this GameObject itself. SetHorizontalScrollBar writes to
            // it without a null check, so the GameObject must carry a HorizontalScrollBar.
            _horizontalScrollBar = tmpTransform.GetComponent<HorizontalScrollBar>();
            // Find uses paths relative to this transform and returns null for a missing child; the
            // chained GetComponent then throws. The hierarchy must therefore contain Background,
            // Background/ScrollHandler, LeftButton, RightButton and their Icon children.
            _background = tmpTransform.Find("Background").GetComponent<Button>();
            _backgroundImage = tmpTransform.Find("Background").GetComponent<Image>();
            // ScrollHandler is looked up under Background, so the handler is a child of the
            // background object.
            _handler = tmpTransform.Find(@"Background/ScrollHandler").GetComponent<Button>();
            _handlerImage = tmpTransform.Find(@"Background/ScrollHandler").GetComponent<Image>();
            _leftButton = tmpTransform.Find("LeftButton").GetComponent<Button>();
            _leftButonImage = tmpTransform.Find("LeftButton").GetComponent<Image>();
            _rightButton = tmpTransform.Find("RightButton").GetComponent<Button>();
            _rightButtonImage = tmpTransform.Find("RightButton").GetComponent<Image>();
            // The arrow icons are children named Icon under each button, separate from the
            // button's own background Image.
            _leftArrowImage = tmpTransform.Find(@"LeftButton/Icon").GetComponent<Image>();
            _rightArrowImage = tmpTransform.Find(@"RightButton/Icon").GetComponent<Image>();
            // This must come after every lookup: the setters return early while references are
            // null, so calling it sooner would store values without applying any.
            SetHorizontalScrollBar();
        }

        /// <summary>
        /// 设置横向滚动条
        /// </summary>
        private void SetHorizontalScrollBar()
        {
            // The numeric values go straight to the component rather than through the properties.
            // Min and max are written before ScrollValue, so the component already holds the range
            // when the value arrives.
            _horizontalScrollBar.MinScrollValue = _minScrollValue;
            _horizontalScrollBar.MaxScrollValue = _maxScrollValue;
            _horizontalScrollBar.ScrollValue = _scrollValue;
            _horizontalScrollBar.PageSize = _pageSize;
            // After this the component holds all five values assigned before OnAwake, or the field
            // defaults 0, 100, 0, 10 and 1.
            _horizontalScrollBar.LineSize = _lineSize;
            // Each path is assigned back to its own property so the setter runs again now that the
            // references exist. Null paths just return, leaving the Image and Button as found.
            BackgroundNormalSpritePath = _backgroundNormalSpritePath;
            BackgroundHighlightedSpritePath = _backgroundHighlightedSpritePath;
            BackgroundPressedSpritePath = _backgroundPressedSpritePath;
            BackgroundDisabledSpritePath = _backgroundDisabledSpritePath;
            HandlerNormalSpritePath = _handlerNormalSpritePath;
            HandlerHighlightedSpritePath = _handlerHighlightedSpritePath;
            HandlerPressedSpritePath = _handlerPressedSpritePath;
            HandlerDisabledSpritePath = _handlerDisabledSpritePath;
            LeftButtonNormalSpritePath = _leftButtonNormalSpritePath;
            LeftButtonHighlightedSpritePath = _leftButtonHighlightedSpritePath;
            LeftButtonrPressedSpritePath = _leftButtonrPressedSpritePath;
            LeftButtonDisabledSpritePath = _leftButtonDisabledSpritePath;
            RightButtonNormalSpritePath = _rightButtonNormalSpritePath;
            RightButtonHighlightedSpritePath = _rightButtonHighlightedSpritePath;
            RightButtonrPressedSpritePath = _rightButtonrPressedSpritePath;
            RightButtonDisabledSpritePath = _rightButtonDisabledSpritePath;
            // The arrow setters run last; besides binding, they reset any rotation about z on the
            // icons.
            LeftArrowSpritePath = _leftArrowSpritePath;
            RightArrowSpritePath = _rightArrowSpritePath;
        }
    }
}
