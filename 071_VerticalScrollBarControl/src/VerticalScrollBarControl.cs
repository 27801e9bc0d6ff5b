/*
 * Wraps a VerticalScrollBar component and its four parts (background track, handle, up and down
 * buttons) so that the scroll range, position, step sizes and per-state sprites can be set as
 * plain properties. Each setter first stores its value in a field. It then pushes the value
 * straight to the matching child component, but only once that component has been located. OnAwake
 * finds the components by fixed child paths and then calls SetVerticalScrollBar, which reassigns
 * every cached value through its own setter, so values set before the control wakes are applied at
 * that point. Sprites are requested through an AssetRegistHolder attached to the control's game
 * object, whose Bind callbacks write the received sprite into an Image or into a Button's
 * SpriteState.
 */
using Common._3dpControl;
using NAssetsDatabase.Common;
using UnityEngine;
using UnityEngine.UI;

namespace VerticalScrollBarControl
{
    /// <summary>
    /// The Register attribute names IControl and the key string "VerticalScrollBarControl" for this
    /// class, which derives from Common._3dpControl.Control and joins its lifecycle through the
    /// OnAwake override.
    /// </summary>
    [Autofac.Register(typeof(IControl), "VerticalScrollBarControl")]
    public class VerticalScrollBarControl : Common._3dpControl.Control
    {
        /// <summary>
        /// Integer keys passed to Bind for the state sprites, one per part and state, so no two
        /// bindings on the holder share a key.
        /// </summary>
        private const int BACK_GROUND_HIGH_LIGHTED = 0;
        /// <summary>
        /// The normal-state sprite of each part takes none of these constants: its Bind call uses
        /// the target Image object itself as the key, so only the highlighted, pressed and disabled
        /// states need integer keys.
        /// </summary>
        private const int BACK_GROUND_PRESSED = 1;
        private const int BACK_GROUND_DISABLED = 2;
        private const int HANDLER_HIGH_LIGHTED = 3;
        private const int HANDLER_PRESSED = 4;
        private const int HANDLER_DISABLED = 5;
        private const int UP_HIGH_LIGHTED = 6;
        private const int UP_PRESSED = 7;
        private const int UP_DISABLED = 8;
        private const int DOWN_HIGH_LIGHTED = 9;
        private const int DOWN_PRESSED = 10;
        private const int DOWN_DISABLED = 11;


        private float _maxScrollValue = 100f;
        private float _minScrollValue = 0f;
        private float _pageSize = 10f;
        private float _lineSize = 1f;
        private float _scrollValue = 0f;

        /// <summary>
        /// Sprite asset paths for each part and state. Null means no sprite was requested, and
        /// every sprite setter returns without binding on a null path. A part therefore keeps
        /// whatever sprite its prefab or an earlier bind gave it.
        /// </summary>
        private string _backgroundNormalSpritePath = null;
        private string _backgroundHighlightedSpritePath = null;
        private string _backgroundPressedSpritePath = null;
        private string _backgroundDisabledSpritePath = null;

        private string _handlerNormalSpritePath = null;
        private string _handlerHighlightedSpritePath = null;
        private string _handlerPressedSpritePath = null;
        private string _handlerDisabledSpritePath = null;

        private string _upButtonNormalSpritePath = null;
        private string _upButtonHighlightedSpritePath = null;
        private string _upButtonrPressedSpritePath = null;
        private string _upButtonDisabledSpritePath = null;

        private string _downButtonNormalSpritePath = null;
        private string _downButtonHighlightedSpritePath = null;
        private string _downButtonrPressedSpritePath = null;
        private string _downButtonDisabledSpritePath = null;

        private string _upArrowSpritePath = null;
        private string _downArrowSpritePath = null;

        /// <summary>
        /// The scroll bar component on this control's own game object, fetched in OnAwake. Until
        /// then it is null and the value setters only cache.
        /// </summary>
        private VerticalScrollBar _verticalScrollBar = null;

        /// <summary>
        /// Each part's Button and Image come from the same child object. The Button's SpriteState
        /// holds the highlighted, pressed and disabled sprites, and the Image shows the normal
        /// sprite.
        /// </summary>
        private Button _background = null;
        private Image _backgroundImage = null;

        private Button _handler = null;
        private Image _handlerImage = null;

        private Button _upButton = null;
        private Image _upButonImage = null;

        private Button _downButton = null;
        private Image _downButtonImage = null;

        /// <summary>
        /// Images on the Icon children of the up and down buttons. They draw the arrow sprites and
        /// are not Buttons, so they have no state sprites.
        /// </summary>
        private Image _upArrowImage = null;
        private Image _downArrowImage = null;

        public float MinScrollValue
        {
            get
            {
                return _minScrollValue;
            }

            set
            {
                _minScrollValue = value;
                // The gameObject test uses Unity's overloaded equality, so a destroyed control
                // also counts as null. Before OnAwake has found the component, the value is only
                // stored and SetVerticalScrollBar applies it later; once the control is destroyed
                // it is only stored.
                if (null == gameObject || null == _verticalScrollBar)
                {
                    return;
                }

                _verticalScrollBar.MinScrollValue = value;
            }
        }

        /// <summary>
        /// Same store-then-forward rule as MinScrollValue; the getter returns the cached field, not
        /// a value read back from the component.
        /// </summary>
        public float MaxScrollValue
        {
            get
            {
                return _maxScrollValue;
            }

            set
            {
                _maxScrollValue = value;
                if (null == gameObject || null == _verticalScrollBar)
                {
                    return;
                }

                _verticalScrollBar.MaxScrollValue = value;
            }
        }

        public float ScrollValue
        {
            get
            {
                // Unlike the other getters, this one reads the live component once it exists, so
                // it reports whatever position the component currently holds, including changes
                // made through the component rather than this property. Before OnAwake it returns
                // the cached _scrollValue.
                return null == _verticalScrollBar ? _scrollValue : _verticalScrollBar.ScrollValue;
            }

            set
            {
                // The field is written even when the component exists, but after OnAwake it is not
                // read again unless SetVerticalScrollBar runs, because the getter prefers the
                // component's value.
                _scrollValue = value;
                if (null == gameObject || null == _verticalScrollBar)
                {
                    return;
                }

                _verticalScrollBar.ScrollValue = value;
            }
        }

        /// <summary>
        /// PageSize and LineSize follow the same pattern: the getter returns the cached field, and
        /// the setter forwards only when the component is present.
        /// </summary>
        public float PageSize
        {
            get
            {
                return _pageSize;
            }

            set
            {
                _pageSize = value;
                if (null == gameObject || null == _verticalScrollBar)
                {
                    return;
                }

                _verticalScrollBar.PageSize = value;
            }
        }

        public float LineSize
        {
            get
            {
                return _lineSize;
            }

            set
            {
                _lineSize = value;
                if (null == gameObject || null == _verticalScrollBar)
                {
                    return;
                }

                _verticalScrollBar.LineSize = value;
            }
        }

        /// <summary>
        /// Normal sprite for the background track, shown by its Image. All three guards must pass:
        /// the Button and Image found in OnAwake, and a non-null path.
        /// </summary>
        public string BackgroundNormalSpritePath
        {
            get
            {
                return _backgroundNormalSpritePath;
            }

            set
            {
                _backgroundNormalSpritePath = value;
                if (null == _background ||
                    null == _backgroundImage ||
                    null == _backgroundNormalSpritePath)
                {
                    return;
                }

                // Every sprite setter of a part sets SpriteSwap on its Button, so whichever state
                // path is set first turns on sprite swapping for that part.
                _background.transition = Selectable.Transition.SpriteSwap;
                // Attach is called with the control's own game object on every set. A later path
                // for the same part and state is bound under the same key as the earlier one.
                var registHolder = AssetRegistHolder.Attach(gameObject);
                // The key is the Image object itself, and the callback assigns the sprite the
                // holder hands back for this path to that Image.
                registHolder.Bind<Sprite>(_backgroundImage, value,
                    (sprite) => _backgroundImage.sprite = sprite);
            }
        }

        public string BackgroundHighlightedSpritePath
        {
            get
            {
                return _backgroundHighlightedSpritePath;
            }

            set
            {
                _backgroundHighlightedSpritePath = value;
                // Only the Button is checked for a state sprite, since the sprite goes into the
                // Button's SpriteState rather than into an Image.
                if (null == _background || null == _backgroundHighlightedSpritePath)
                {
                    return;
                }

                _background.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(BACK_GROUND_HIGH_LIGHTED, value,
                    (sprite) =>
                    {
                        // SpriteState is a struct, so the getter returns a copy. It is edited and
                        // then assigned back, or the change would be lost. The pressed and
                        // disabled sprites already in the copy are written back unchanged.
                        SpriteState spriteState = _background.spriteState;
                        spriteState.highlightedSprite = sprite;
                        _background.spriteState = spriteState;
                    }
                );
            }
        }

        public string BackgroundPressedSpritePath
        {
            get
            {
                return _backgroundPressedSpritePath;
            }

            set
            {
                _backgroundPressedSpritePath = value;
                if (null == _background || null == _backgroundPressedSpritePath)
                {
                    return;
                }

                _background.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(BACK_GROUND_PRESSED, value,
                (sprite) =>
                {
                    SpriteState spriteState = _background.spriteState;
                    spriteState.pressedSprite = sprite;
                    _background.spriteState = spriteState;
                }
            );
            }
        }

        /// <summary>
        /// Disabled sprite, which the Button shows when it is not interactable; it uses the same
        /// copy, edit and write-back steps.
        /// </summary>
        public string BackgroundDisabledSpritePath
        {
            get
            {
                return _backgroundDisabledSpritePath;
            }

            set
            {
                _backgroundDisabledSpritePath = value;
                if (null == _background || null == _backgroundDisabledSpritePath)
                {
                    return;
                }

                _background.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(BACK_GROUND_DISABLED, value,
                    (sprite) =>
                    {
                        SpriteState spriteState = _background.spriteState;
                        spriteState.disabledSprite = sprite;
                        _background.spriteState = spriteState;
                    }
                );
            }
        }

        /// <summary>
        /// The handle properties mirror the background ones for the ScrollHandler child under
        /// Background, using the HANDLER_* keys for its state sprites.
        /// </summary>
        public string HandlerNormalSpritePath
        {
            get
            {
                return _handlerNormalSpritePath;
            }

            set
            {
                _handlerNormalSpritePath = value;
                if (null == _handler ||
                    null == _handlerImage ||
                    null == _handlerNormalSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(_handlerImage, value,
                (sprite) => _handlerImage.sprite = sprite);
            }
        }

        public string HandlerHighlightedSpritePath
        {
            get
            {
                return _handlerHighlightedSpritePath;
            }

            set
            {
                _handlerHighlightedSpritePath = value;
                if (null == _handler || null == _handlerHighlightedSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(HANDLER_HIGH_LIGHTED, value,
                    (sprite) =>
                    {
                        // Copy, edit and write-back of the handle's SpriteState, leaving its
                        // pressed and disabled sprites as they were.
                        SpriteState spriteState = _handler.spriteState;
                        spriteState.highlightedSprite = sprite;
                        _handler.spriteState = spriteState;
                    }
                );
            }
        }

        public string HandlerPressedSpritePath
        {
            get
            {
                return _handlerPressedSpritePath;
            }

            set
            {
                _handlerPressedSpritePath = value;
                if (null == _handler || null == _handlerPressedSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(HANDLER_PRESSED, value,
                (sprite) =>
                {
                    SpriteState spriteState = _handler.spriteState;
                    spriteState.pressedSprite = sprite;
                    _handler.spriteState = spriteState;
                }
            );
            }
        }

        /// <summary>
        /// Disabled sprite for the handle; like the other state setters, it checks only the Button
        /// and the path.
        /// </summary>
        public string HandlerDisabledSpritePath
        {
            get
            {
                return _handlerDisabledSpritePath;
            }

            set
            {
                _handlerDisabledSpritePath = value;
                if (null == _handler || null == _handlerDisabledSpritePath)
                {
                    return;
                }

                _handler.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(HANDLER_DISABLED, value,
                    (sprite) =>
                    {
                        SpriteState spriteState = _handler.spriteState;
                        spriteState.disabledSprite = sprite;
                        _handler.spriteState = spriteState;
                    }
                );
            }
        }

        /// <summary>
        /// The up button properties follow the same pattern on the UpButton child with the UP_*
        /// keys. The Image here is the button's own, not the arrow icon, which has its own property
        /// further down.
        /// </summary>
        public string UpButtonNormalSpritePath
        {
            get
            {
                return _upButtonNormalSpritePath;
            }

            set
            {
                _upButtonNormalSpritePath = value;
                if (null == _upButton ||
                    null == _upButonImage ||
                    null == _upButtonNormalSpritePath)
                {
                    return;
                }

                _upButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(_upButonImage, value,
                (sprite) => _upButonImage.sprite = sprite);
            }
        }

        public string UpButtonHighlightedSpritePath
        {
            get
            {
                return _upButtonHighlightedSpritePath;
            }

            set
            {
                _upButtonHighlightedSpritePath = value;
                if (null == _upButton || null == _upButtonHighlightedSpritePath)
                {
                    return;
                }

                _upButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(UP_HIGH_LIGHTED, value,
                    (sprite) =>
                    {
                        SpriteState spriteState = _upButton.spriteState;
                        spriteState.highlightedSprite = sprite;
                        _upButton.spriteState = spriteState;
                    }
                );
            }
        }

        /// <summary>
        /// Pressed sprite for the up button, bound under the UP_PRESSED key into the Button's
        /// SpriteState.
        /// </summary>
        public string UpButtonrPressedSpritePath
        {
            get
            {
                return _upButtonrPressedSpritePath;
            }

            set
            {
                _upButtonrPressedSpritePath = value;
                if (null == _upButton || null == _upButtonrPressedSpritePath)
                {
                    return;
                }

                _upButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(UP_PRESSED, value,
                (sprite) =>
                {
                    SpriteState spriteState = _upButton.spriteState;
                    spriteState.pressedSprite = sprite;
                    _upButton.spriteState = spriteState;
                }
            );
            }
        }

        /// <summary>
        /// Disabled sprite for the up button, which the Button shows when it is not interactable.
        /// </summary>
        public string UpButtonDisabledSpritePath
        {
            get
            {
                return _upButtonDisabledSpritePath;
            }

            set
            {
                _upButtonDisabledSpritePath = value;
                if (null == _upButton || null == _upButtonDisabledSpritePath)
                {
                    return;
                }

                _upButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(UP_DISABLED, value,
                    (sprite) =>
                    {
                        SpriteState spriteState = _upButton.spriteState;
                        spriteState.disabledSprite = sprite;
                        _upButton.spriteState = spriteState;
                    }
                );
            }
        }

        /// <summary>
        /// The down button properties repeat the up button pattern for the DownButton child, with
        /// the DOWN_* keys for its state sprites.
        /// </summary>
        public string DownButtonNormalSpritePath
        {
            get
            {
                return _downButtonNormalSpritePath;
            }

            set
            {
                _downButtonNormalSpritePath = value;
                if (null == _downButton ||
                    null == _downButtonImage ||
                    null == _downButtonNormalSpritePath)
                {
                    return;
                }

                _downButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(_downButtonImage, value,
                (sprite) => _downButtonImage.sprite = sprite);
            }
        }

        public string DownButtonHighlightedSpritePath
        {
            get
            {
                return _downButtonHighlightedSpritePath;
            }

            set
            {
                _downButtonHighlightedSpritePath = value;
                if (null == _downButton || null == _downButtonHighlightedSpritePath)
                {
                    return;
                }

                _downButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(DOWN_HIGH_LIGHTED, value,
                    (sprite) =>
                    {
                        SpriteState spriteState = _downButton.spriteState;
                        spriteState.highlightedSprite = sprite;
                        _downButton.spriteState = spriteState;
                    }
                );
            }
        }

        /// <summary>
        /// Pressed sprite for the down button, bound under the DOWN_PRESSED key.
        /// </summary>
        public string DownButtonrPressedSpritePath
        {
            get
            {
                return _downButtonrPressedSpritePath;
            }

            set
            {
                _downButtonrPressedSpritePath = value;
                if (null == _downButton || null == _downButtonrPressedSpritePath)
                {
                    return;
                }

                _downButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(DOWN_PRESSED, value,
                (sprite) =>
                {
                    SpriteState spriteState = _downButton.spriteState;
                    spriteState.pressedSprite = sprite;
                    _downButton.spriteState = spriteState;
                }
            );
            }
        }

        /// <summary>
        /// Disabled sprite for the down button. Like the other state setters, it checks only the
        /// Button, not the Image.
        /// </summary>
        public string DownButtonDisabledSpritePath
        {
            get
            {
                return _downButtonDisabledSpritePath;
            }

            set
            {
                _downButtonDisabledSpritePath = value;
                if (null == _downButton || null == _downButtonDisabledSpritePath)
                {
                    return;
                }

                _downButton.transition = Selectable.Transition.SpriteSwap;
                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(DOWN_DISABLED, value,
                    (sprite) =>
                    {
                        SpriteState spriteState = _downButton.spriteState;
                        spriteState.disabledSprite = sprite;
                        _downButton.spriteState = spriteState;
                    }
                );
            }
        }

        /// <summary>
        /// Sets the arrow sprite on the up button's Icon child. No Button transition is involved,
        /// because the icon is a plain Image.
        /// </summary>
        public string UpArrowSpritePath
        {
            get
            {
                return _upArrowSpritePath;
            }

            set
            {
                _upArrowSpritePath = value;
                if (null == _upArrowImage || null == _upArrowSpritePath)
                {
                    return;
                }

                RectTransform upArrow = _upArrowImage.transform as RectTransform;
                // This tests the quaternion's z component, not an angle. Any rotation about the Z
                // axis makes it non-zero: for example, 180 degrees gives (0, 0, 1, 0) with z = 1,
                // and the icon is then reset to no rotation so the supplied sprite is shown as
                // drawn. A rotation purely about X or Y leaves z at 0 and is kept.
                if (0f != upArrow.localRotation.z)
                {
                    upArrow.localRotation = Quaternion.identity;
                }

                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(_upArrowImage, value,
                (sprite) => _upArrowImage.sprite = sprite);
            }
        }

        public string DownArrowSpritePath
        {
            get
            {
                return _downArrowSpritePath;
            }

            set
            {
                _downArrowSpritePath = value;
                if (null == _downArrowImage || null == _downArrowSpritePath)
                {
                    return;
                }

                // Same rotation check as for the up arrow. Any Z rotation on the down icon is
                // cleared once a custom down arrow sprite is set, so the replacement sprite must
                // already be drawn pointing the intended way.
                RectTransform downkArrow = _downArrowImage.transform as RectTransform;
                if (0f != downkArrow.localRotation.z)
                {
                    downkArrow.localRotation = Quaternion.identity;
                }

                var registHolder = AssetRegistHolder.Attach(gameObject);
                registHolder.Bind<Sprite>(_downArrowImage, value,
                (sprite) => _downArrowImage.sprite = sprite);
            }
        }

        /// <summary>
        /// base.OnAwake is called before any lookup, and the cached values are replayed only after
        /// all references are set.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            var gameObjectTransform = gameObject.transform;
            // GetComponent on this object's own transform. SetVerticalScrollBar dereferences the
            // result without a null check, so a VerticalScrollBar must sit on the same game object
            // as this control.
            _verticalScrollBar = gameObjectTransform.GetComponent<VerticalScrollBar>();

            // The child paths are fixed: Background, Background/ScrollHandler, UpButton,
            // DownButton and their Icon children. Find returns null for a missing path, and the
            // chained GetComponent would then throw, so the hierarchy must keep these names.
            _background = gameObjectTransform.Find("Background").GetComponent<Button>();
            _backgroundImage = gameObjectTransform.Find("Background").GetComponent<Image>();

            // The handle is looked up under Background, so it is a child of the track rather than
            // a sibling.
            _handler = gameObjectTransform.Find("Background/ScrollHandler").GetComponent<Button>();
            _handlerImage = gameObjectTransform.Find("Background/ScrollHandler").GetComponent<Image>();

            _upButton = gameObjectTransform.Find("UpButton").GetComponent<Button>();
            _upButonImage = gameObjectTransform.Find("UpButton").GetComponent<Image>();

            _downButton = gameObjectTransform.Find("DownButton").GetComponent<Button>();
            _downButtonImage = gameObjectTransform.Find("DownButton").GetComponent<Image>();

            // The arrow icons are the Icon children, separate from the button Images that the
            // ButtonNormal properties set.
            _upArrowImage = gameObjectTransform.Find("UpButton/Icon").GetComponent<Image>();
            _downArrowImage = gameObjectTransform.Find("DownButton/Icon").GetComponent<Image>();

            // This runs last, once every reference above is assigned, so the replayed setters pass
            // their null checks.
            SetVerticalScrollBar();
        }

        /// <summary>
        /// Applies all cached state to the components just found. Calling it again would reapply
        /// the same values and rebind every non-null sprite path.
        /// </summary>
        private void SetVerticalScrollBar()
        {
            // Scroll settings are written straight to the component rather than through the
            // properties, which skips their gameObject check. The range is written first, then the
            // position, then the step sizes.
            _verticalScrollBar.MinScrollValue = _minScrollValue;
            _verticalScrollBar.MaxScrollValue = _maxScrollValue;
            _verticalScrollBar.ScrollValue = _scrollValue;
            _verticalScrollBar.PageSize = _pageSize;
            _verticalScrollBar.LineSize = _lineSize;

            // Self-assignment runs each setter again, now with the components present, so every
            // path set before OnAwake is bound here. Null paths still return early.
            BackgroundNormalSpritePath = _backgroundNormalSpritePath;
            BackgroundHighlightedSpritePath = _backgroundHighlightedSpritePath;
            BackgroundPressedSpritePath = _backgroundPressedSpritePath;
            BackgroundDisabledSpritePath = _backgroundDisabledSpritePath;

            HandlerNormalSpritePath = _handlerNormalSpritePath;
            HandlerHighlightedSpritePath = _handlerHighlightedSpritePath;
            HandlerPressedSpritePath = _handlerPressedSpritePath;
            HandlerDisabledSpritePath = _handlerDisabledSpritePath;

            UpButtonNormalSpritePath = _upButtonNormalSpritePath;
            UpButtonHighlightedSpritePath = _upButtonHighlightedSpritePath;
            UpButtonrPressedSpritePath = _upButtonrPressedSpritePath;
            UpButtonDisabledSpritePath = _upButtonDisabledSpritePath;

            DownButtonNormalSpritePath = _downButtonNormalSpritePath;
            DownButtonHighlightedSpritePath = _downButtonHighlightedSpritePath;
            DownButtonrPressedSpritePath = _downButtonrPressedSpritePath;
            DownButtonDisabledSpritePath = _downButtonDisabledSpritePath;

            // The arrow setters also apply their rotation reset here, for any arrow path set
            // before OnAwake.
            UpArrowSpritePath = _upArrowSpritePath;
            DownArrowSpritePath = _downArrowSpritePath;
        }
    }
}
