/*
 * Wraps the Unity Slider on the same GameObject in a skinnable control. The control adds
 * sprite-swapped background, fill and handle, a replaceable style object, and optional label,
 * input field, popover and min/max text helpers. Property setters write straight to the Slider,
 * then call UpdateValue, which Update also runs every frame. UpdateValue compares cached copies of
 * min, max, the whole-number flag and the value against the Slider and raises private events only
 * for the ones that differ. Awake builds the helpers and wires those events to them and to the
 * current style, so Awake must run before any property here is used. ShowEnum and the style
 * together decide whether min/max text or node labels are shown.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MeldeLor.UI
{
    /// <summary>
    /// RequireComponent guarantees that GetComponent&lt;Slider&gt;() in Awake finds a Slider, so
    /// the Slider property is never null after Awake.
    /// </summary>
    [RequireComponent(typeof(Slider))]
    public class SliderExtension : UiTranstionBehaviour
    {
        /// <summary>
        /// 滑动条（原来的 Slider 组件）
        /// </summary>
        public Slider Slider { get; private set; }

        /// <summary>
        /// 事件
        /// </summary>
        public Slider.SliderEvent OnValueChanged
        {
            // Exposes the Slider's own event, so these listeners run on the Slider's schedule
            // rather than through UpdateValue's private _onValueChanged.
            get => Slider.onValueChanged;
            set => Slider.onValueChanged = value;
        }

        /// <summary>
        /// 滑块方向变化事件
        /// </summary>
        private DirectionChangedEvent _onDirectionChanged;
        /// <summary>
        /// 当最小值变化时发生的事件
        /// </summary>
        private Slider.SliderEvent _onMinChanged;
        /// <summary>
        /// 当最大值变化时发生的事件
        /// </summary>
        private Slider.SliderEvent _onMaxChanged;
        /// <summary>
        /// 当是否设置为整数变化时发生的事件
        /// </summary>
        private WholeNumbersEvent _onWholeNumbersChanged;
        /// <summary>
        /// 当值变化时发生的事件
        /// </summary>
        private Slider.SliderEvent _onValueChanged;
        /// <summary>
        /// 样式变化时的事件
        /// </summary>
        public SliderStyleChangedEvent OnSliderStyleChanged { get; private set; }

        /// <summary>
        /// 节点滑块的图标设置
        /// </summary>
        [SerializeField] public SliderNodeIcon NodeIcon;
        /// <summary>
        /// 背景
        /// </summary>
        public ImageSpriteSwap Background;
        /// <summary>
        /// 填充
        /// </summary>
        public ImageSpriteSwap Fill;
        /// <summary>
        /// 滑块
        /// </summary>
        public ImageSpriteSwap Handle;

        /// <summary>
        /// 可用
        /// </summary>
        public new bool Interactable
        {
            get => base.Interactable;
            set
            {
                base.Interactable = value;
                // The selection state is recomputed only when enabling; in both cases the
                // transition is re-evaluated so the sprite swaps show the new state at once.
                if (base.Interactable)
                    UpdateSelectionState(null);
                InternalEvaluateAndTransitionToSelectionState();
                // _withInputField is created in Awake, so this setter needs Awake to have run
                // first; it keeps the input field's interactable flag in step.
                _withInputField.InputField.interactable = value;
            }
        }

        /// <summary>
        /// Starts at SliderDefine.Direction; InternalDirection compares against it, so assigning
        /// the current direction again raises no event and leaves the rotation alone.
        /// </summary>
        private Slider.Direction _direction = SliderDefine.Direction;

        /// <summary>
        /// 滑块方向
        /// </summary>
        public Direction Direction
        {
            get
            {
                // Only LeftToRight reads back as Horizontal; every other internal direction,
                // RightToLeft included, is reported as Vertical.
                return InternalDirection == Slider.Direction.LeftToRight ? Direction.Horizontal : Direction.Vertical;
            }
            set
            {
                // Only the two Direction values are mapped; any other value leaves the direction
                // unchanged.
                switch (value)
                {
                    case Direction.Horizontal:
                        InternalDirection = Slider.Direction.LeftToRight;
                        break;
                    case Direction.Vertical:
                        InternalDirection = Slider.Direction.BottomToTop;
                        break;
                }
            }
        }

        /// <summary>
        /// 内部的 UnityEngine.UI.Slider.Direction
        /// </summary>
        private Slider.Direction InternalDirection
        {
            get => _direction;
            set
            {
                if (_direction == value)
                    return;
                _direction = value;

                // Helpers and the style are notified before the transform is rotated.
                _onDirectionChanged?.Invoke(_direction);

                // Vertical layouts rotate the whole control about z while keeping x and y; e.g.
                // BottomToTop gives localRotation (x, y, 90) and LeftToRight restores (x, y, 0).
                var originalAngle = transform.localEulerAngles;
                var angle = (_direction == Slider.Direction.LeftToRight || _direction == Slider.Direction.RightToLeft)
                    ? 0
                    : 90;
                transform.localRotation = Quaternion.Euler(originalAngle.x, originalAngle.y, angle);
            }
        }

        /// <summary>
        /// Cached copy of Slider.minValue, read and written only by UpdateValue to detect changes.
        /// </summary>
        private float _minValue;
        /// <summary>
        /// 最大值
        /// </summary>
        public float MaxValue
        {
            get => Slider.maxValue;
            set
            {
                // Keeps max strictly above min: with MinValue 0, assigning 0 or -1 is silently
                // ignored.
                if (value <= MinValue)
                    return;
                // A difference below Mathf.Epsilon counts as no change, so no redundant
                // UpdateValue runs.
                if (Math.Abs(Slider.maxValue - value) < Mathf.Epsilon)
                    return;
                Slider.maxValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Cached copy of Slider.maxValue, used only by UpdateValue.
        /// </summary>
        private float _maxValue;
        /// <summary>
        /// 最小值
        /// </summary>
        public float MinValue
        {
            get => Slider.minValue;
            set
            {
                // Mirror of MaxValue: min must stay strictly below max, and near-equal values are
                // ignored.
                if (value >= MaxValue)
                    return;
                if (Math.Abs(Slider.minValue - value) < Mathf.Epsilon)
                    return;
                Slider.minValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Cached copy of Slider.wholeNumbers, used only by UpdateValue.
        /// </summary>
        private bool _wholeNumbers;
        /// <summary>
        /// 是否为整数
        /// </summary>
        public bool WholeNumbers
        {
            get => Slider.wholeNumbers;
            set
            {
                if (Slider.wholeNumbers == value)
                    return;
                Slider.wholeNumbers = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Cached copy of Slider.value, used only by UpdateValue.
        /// </summary>
        private float _value;
        /// <summary>
        /// 值
        /// </summary>
        public float Value
        {
            get => Slider.value;
            set
            {
                // Example: with WholeNumbers on and range 0..10, 12.6 rounds to 13 and is clamped
                // to 10; 2.5 becomes 2, because Mathf.Round sends halves to the even integer.
                var normal = value;
                if (WholeNumbers)
                {
                    normal = Mathf.Round(normal);
                }
                normal = Mathf.Clamp(normal, Slider.minValue, Slider.maxValue);

                Slider.value = normal;

                // _onValueChanged fires only if the stored value moved by more than Mathf.Epsilon,
                // so assigning the current value again notifies nobody.
                UpdateValue();
            }
        }

        private WithPopover _withPopover;
        /// <summary>
        /// 显示文字
        /// </summary>
        public bool ShowText
        {
            get => _withLabel.IsOn;
            set
            {
                // Label and input field are mutually exclusive: turning the label on switches the
                // input field off, while turning it off leaves the input field as it is.
                _withLabel.IsOn = value;
                if (_withLabel.IsOn)
                    _withInputField.IsOn = false;
            }
        }

        /// <summary>
        /// 显示气泡
        /// </summary>
        public bool ShowPopover
        {
            get => _withPopover.IsOn;
            set => _withPopover.IsOn = value;
        }

        private WithInputField _withInputField;
        /// <summary>
        /// 显示输入框
        /// </summary>
        public bool ShowInputField
        {
            get => _withInputField.IsOn;
            set
            {
                // Same exclusion the other way: showing the input field hides the label.
                _withInputField.IsOn = value;
                if (_withInputField.IsOn)
                    _withLabel.IsOn = false;
            }
        }

        /// <summary>
        /// 是否显示最大最小值
        /// </summary>
        private bool ShowExtremum
        {
            // Private: min/max visibility is derived from ShowEnum and the style by SetShowEnum
            // and the InternalStyleEnum setter.
            get => _withExtremum.IsOn;
            set => _withExtremum.IsOn = value;
        }

        private WithExtremum _withExtremum;

        private WithLabel _withLabel;
        private ShowEnum _showEnum;
        /// <summary>
        /// 显示最大最小值和节点文字
        /// </summary>
        public ShowEnum ShowEnum
        {
            get => _showEnum;
            set
            {
                // Stored before SetShowEnum so later InternalStyleEnum assignments apply the same
                // choice.
                _showEnum = value;
                SetShowEnum(_showEnum);
            }

        }

        /// <summary>
        /// 节点文字模板
        /// </summary>
        public SliderTextTemplate TemplateText { get; private set; }

        private SliderStyle _styleEnum = SliderStyle.Normal;
        private SliderStyleEnum _internalStyleEnum = SliderDefine.StyleEnum;
        /// <summary>
        /// 使用的样式类型
        /// </summary>
        public SliderStyle StyleEnum
        {
            get => _styleEnum;
            set
            {
                // Re-assigning the current style returns early, so the style object is not
                // rebuilt.
                if (_styleEnum == value)
                    return;
                _styleEnum = value;
                switch (_styleEnum)
                {
                    case SliderStyle.Normal:
                        InternalStyleEnum = SliderStyleEnum.Normal;
                        break;
                    // The style is rebuilt only when it is not already a node style; switching
                    // between circle and rectangle just changes NodeTypeEnum on the existing
                    // object, which the cast expects to be a NodeSliderStyle.
                    case SliderStyle.CircleNode:
                        if (InternalStyleEnum != SliderStyleEnum.Node)
                            InternalStyleEnum = SliderStyleEnum.Node;
                        (_style as NodeSliderStyle).NodeTypeEnum = NodeTypeEnum.Circle;
                        break;
                    case SliderStyle.RectangleNode:
                        if (InternalStyleEnum != SliderStyleEnum.Node)
                            InternalStyleEnum = SliderStyleEnum.Node;
                        (_style as NodeSliderStyle).NodeTypeEnum = NodeTypeEnum.Rectangle;
                        break;
                }
            }
        }

        /// <summary>
        /// 内部样素
        /// </summary>
        private SliderStyleEnum InternalStyleEnum
        {
            get => _internalStyleEnum;
            set
            {
                // There is no equality check, so every assignment rebuilds the style through
                // ChangeStyle.
                _internalStyleEnum = value;
                ChangeStyle(_internalStyleEnum);

                // Example: ShowAll with the node style hides min/max text, because node labels
                // take its place; ShowExtremum, or ShowAll with the Normal style, shows it; Hide
                // hides it.
                if (_showEnum == ShowEnum.ShowAll && _internalStyleEnum == SliderStyleEnum.Node)
                    ShowExtremum = false;
                else
                    ShowExtremum = _showEnum != ShowEnum.Hide;
            }
        }

        private ISliderStyle _style;
        /// <summary>
        /// 样式接口
        /// </summary>
        public ISliderStyle Style
        {
            get => _style;
            // The setter only maps the instance to a StyleEnum; the object later returned by Style
            // is the one ChangeStyle creates.
            set => StyleEnum = SliderStyleHelper.GetStyleEnum(value);
        }

        public GameObject PopoverObject => _withPopover.ConfigureRoot;
        public GameObject InputFieldObj => _withInputField.ConfigureRoot;
        public GameObject TextObject => _withLabel.ConfigureRoot;

        protected override void Awake()
        {
            base.Awake();

            Slider = GetComponent<Slider>();
            // The Slider's own transition is switched off; visual states come from sprite swapping
            // in OnTranstionStausChangeSprite.
            Slider.transition = Selectable.Transition.None;//不需要动画

            OnTranstionStausChanged = OnTranstionStausChangeSprite;//过度事件这里改变Sprite

            // NodeIcon may arrive serialized, so it is created only if missing, and then its
            // sprite changes refresh the node icons.
            if (NodeIcon == null)
                NodeIcon = new SliderNodeIcon();
            NodeIcon.OnSpriteChanged.AddListener(UpdateNodeIcon);

            // Child paths are fixed: the prefab must contain Node/Template, Background, Fill
            // Area/Fill and Handle Slide Area/Handle, or Find returns null and Awake throws.
            var template = transform.Find("Node/Template").GetComponentInChildren<Text>(true);
            TemplateText = new SliderTextTemplate(template)
            {
                OnTextOffsetChanged = OnTextOffsetChanged,
                OnFontChanged = OnFontChanged,
                OnFontStyleChanged = OnFontStyleChanged,
                OnFontSizeChanged = OnFontSizeChanged,
                OnTextColorChanged = OnTextColorChanged
            };

            Background = transform.Find("Background").GetComponent<ImageSpriteSwap>();
            Fill = transform.Find("Fill Area/Fill").GetComponent<ImageSpriteSwap>();
            Handle = transform.Find("Handle Slide Area/Handle").GetComponent<ImageSpriteSwap>();

            // Seeding the caches from the Slider means the first UpdateValue raises no events for
            // the starting values.
            _minValue = Slider.minValue;
            _maxValue = Slider.maxValue;
            _wholeNumbers = Slider.wholeNumbers;
            _value = Slider.value;

            // Each helper is initialized before IsOn is set; WithPopover's IsOn setter, for one,
            // writes to the label Initialize looks up.
            _withLabel = new WithLabel();
            _withLabel.Initialize(this);
            _withLabel.IsOn = SliderDefine.ShowText;

            _withInputField = new WithInputField();
            _withInputField.Initialize(this);
            _withInputField.IsOn = SliderDefine.ShowInputField;

            _withPopover = new WithPopover();
            _withPopover.Initialize(this);
            _withPopover.IsOn = SliderDefine.ShowPopover;

            _withExtremum = new WithExtremum();
            _withExtremum.Initialize(this);
            // Min/max text starts hidden; only ShowEnum and the InternalStyleEnum setter change it
            // later.
            _withExtremum.IsOn = false;

            // The events must exist before the listeners below and before ChangeStyle, because
            // AddInternalSliderEvent subscribes to them.
            _onDirectionChanged = new DirectionChangedEvent();
            _onMinChanged = new Slider.SliderEvent();
            _onMaxChanged = new Slider.SliderEvent();
            _onWholeNumbersChanged = new WholeNumbersEvent();
            _onValueChanged = new Slider.SliderEvent();

            OnSliderStyleChanged = new SliderStyleChangedEvent();

            // Fan-out: direction reaches all four helpers; min and max reach popover, extremum and
            // label; value reaches popover, input field and label; the whole-number flag reaches
            // input field and label.
            _onDirectionChanged.AddListener(dir =>
            {
                _withExtremum.OnDirectionChanged(dir);
                _withInputField.OnDirectionChanged(dir);
                _withLabel.OnDirectionChanged(dir);
                _withPopover.OnDirectionChanged(dir);
            });
            _onMinChanged.AddListener(min =>
            {
                _withPopover.OnMinChanged(min);
                _withExtremum.OnMinChanged(min);
                _withLabel.OnMinChanged(min);
            });
            _onMaxChanged.AddListener(max =>
            {
                _withPopover.OnMaxChanged(max);
                _withExtremum.OnMaxChanged(max);
                _withLabel.OnMaxChanged(max);
            });
            _onValueChanged.AddListener(v =>
            {
                _withPopover.OnValueChanged(v);
                _withInputField.OnValueChanged(v);
                _withLabel.OnValueChanged(v);
            });
            _onWholeNumbersChanged.AddListener(b =>
            {
                _withInputField.OnWholeNumbersChanged(b);
                _withLabel.OnWholeNumbersChanged(b);
            });

            // Calls ChangeStyle directly rather than the InternalStyleEnum setter, so min/max
            // visibility is not recomputed here.
            ChangeStyle(_internalStyleEnum);
            // Brings the sprite swaps in line with the initial interactable and selection state.
            UpdateSelectionState(null);
            InternalEvaluateAndTransitionToSelectionState();
        }

        void Update()
        {
            // Polling catches changes made straight on the Slider, such as dragging the handle,
            // which bypass the setters; they reach the listeners within the same frame.
            UpdateValue();
        }

        private void UpdateValue()
        {
            // Checks run in the order min, max, whole numbers, value, each with a Mathf.Epsilon
            // tolerance for floats.
            if (Math.Abs(_minValue - MinValue) > Mathf.Epsilon)
            {
                _minValue = MinValue;
                _onMinChanged?.Invoke(_minValue);
            }

            if (Math.Abs(_maxValue - MaxValue) > Mathf.Epsilon)
            {
                _maxValue = MaxValue;
                _onMaxChanged?.Invoke(_maxValue);
            }

            if (_wholeNumbers != WholeNumbers)
            {
                _wholeNumbers = WholeNumbers;
                _onWholeNumbersChanged?.Invoke(_wholeNumbers);
            }

            if (Math.Abs(_value - Value) > Mathf.Epsilon)
            {
                _value = Value;
                _onValueChanged?.Invoke(_value);
            }
        }

        /// <summary>
        /// 改变样式
        /// </summary>
        /// <param name="styleEnum">样式类型</param>
        private void ChangeStyle(SliderStyleEnum styleEnum)
        {
            // The old style is unsubscribed before it unloads, so it receives no further events;
            // on the first call _style is null and both steps do nothing.
            RemoveInternalSliderEvent(_style as ISliderEvent);

            _style?.UnloadStyle();

            // The new style is bound to this control and loaded before it is subscribed.
            _style = SliderStyleHelper.CreateStyle(styleEnum);
            _style.SetTarget(this);
            _style.LoadStyle();

            AddInternalSliderEvent(_style as ISliderEvent);

            // The event carries the public _styleEnum, not the internal styleEnum argument.
            OnSliderStyleChanged?.Invoke(_styleEnum);
        }

        /// <summary>
        /// 设置显示样式
        /// </summary>
        /// <param name="showEnum">样式</param>
        private void SetShowEnum(ShowEnum showEnum)
        {
            // Hide turns off min/max text and node labels, ShowExtremum shows min/max text only,
            // and ShowAll shows whichever the current style uses.
            switch (showEnum)
            {
                case ShowEnum.Hide:
                    ShowExtremum = false;
                    if(_internalStyleEnum == SliderStyleEnum.Node)
                        (_style as NodeSliderStyle).ShowLabel(false);
                    break;
                case ShowEnum.ShowExtremum:
                    ShowExtremum = true;
                    if (_internalStyleEnum == SliderStyleEnum.Node)
                        (_style as NodeSliderStyle).ShowLabel(false);
                    break;
                case ShowEnum.ShowAll:
                    // In the node style, ShowAll uses node labels in place of min/max text.
                    if (_internalStyleEnum == SliderStyleEnum.Node)
                    {
                        ShowExtremum = false;
                        (_style as NodeSliderStyle).ShowLabel(true);
                    }
                    else
                    {
                        ShowExtremum = true;
                    }

                    break;
            }
        }

        void OnTranstionStausChangeSprite(TranstionStaus transtionstaus)
        {
            // Every sprite-swapped part and the current style receive the same transition state.
            Background.TranstionStaus = transtionstaus;
            Fill.TranstionStaus = transtionstaus;
            Handle.TranstionStaus = transtionstaus;

            Style.OnTranstionStausChanged(transtionstaus);
        }

        /// <summary>
        /// 添加 ISliderEvent 事件
        /// </summary>
        /// <param name="sliderEvent">滑块事件接口</param>
        private void AddInternalSliderEvent(ISliderEvent sliderEvent)
        {
            // Styles that do not implement ISliderEvent get no subscriptions.
            if (sliderEvent == null)
                return;

            _onDirectionChanged.AddListener(sliderEvent.OnDirectionChanged);
            _onMinChanged.AddListener(sliderEvent.OnMinChanged);
            _onMaxChanged.AddListener(sliderEvent.OnMaxChanged);
            _onWholeNumbersChanged.AddListener(sliderEvent.OnWholeNumbersChanged);
            _onValueChanged.AddListener(sliderEvent.OnValueChanged);
        }
        /// <summary>
        /// 移除 ISliderEvent 事件
        /// </summary>
        /// <param name="sliderEvent">滑块事件接口</param>
        private void RemoveInternalSliderEvent(ISliderEvent sliderEvent)
        {
            if (sliderEvent == null)
                return;

            // Method-group delegates for the same method on the same instance compare equal, so
            // RemoveListener matches what AddInternalSliderEvent registered.
            _onDirectionChanged.RemoveListener(sliderEvent.OnDirectionChanged);
            _onMinChanged.RemoveListener(sliderEvent.OnMinChanged);
            _onMaxChanged.RemoveListener(sliderEvent.OnMaxChanged);
            _onWholeNumbersChanged.RemoveListener(sliderEvent.OnWholeNumbersChanged);
            _onValueChanged.RemoveListener(sliderEvent.OnValueChanged);
        }

        /// <summary>
        /// 更新节点的图标
        /// </summary>
        private void UpdateNodeIcon(string name, Sprite sprite)
        {
            // The name and sprite arguments are unused; only node styles show icons, and they
            // refresh all of them.
            if (_styleEnum == SliderStyle.CircleNode || _styleEnum == SliderStyle.RectangleNode)
            {
                (Style as NodeSliderStyle).UpdateNodeIcon();
            }
        }

        private void OnTextOffsetChanged(Vector2 textOffset)
        {
            // Passing true includes inactive children, so hidden min/max texts keep the setting
            // for when they are shown; styles other than NodeSliderStyle are skipped by the
            // null-conditional call.
            var texts = _withExtremum.ConfigureRoot.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
                text.rectTransform.anchoredPosition = textOffset;
            (Style as NodeSliderStyle)?.UpdateTextOffset(textOffset);
        }
        /// <summary>
        /// Same pattern as OnTextOffsetChanged, applied to the font.
        /// </summary>
        private void OnFontChanged(Font font)
        {
            var texts = _withExtremum.ConfigureRoot.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
                text.font = font;
            (Style as NodeSliderStyle)?.UpdateTextFont(font);
        }
        /// <summary>
        /// Same pattern, applied to the font style.
        /// </summary>
        private void OnFontStyleChanged(FontStyle fontStyle)
        {
            var texts = _withExtremum.ConfigureRoot.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
                text.fontStyle = fontStyle;
            (Style as NodeSliderStyle)?.UpdateTextFontStyle(fontStyle);
        }
        /// <summary>
        /// Same pattern, applied to the font size.
        /// </summary>
        private void OnFontSizeChanged(int fontSize)
        {
            var texts = _withExtremum.ConfigureRoot.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
                text.fontSize = fontSize;
            (Style as NodeSliderStyle)?.UpdateTextFontSize(fontSize);
        }
        /// <summary>
        /// Same pattern, applied to the text colour.
        /// </summary>
        private void OnTextColorChanged(Color color)
        {
            var texts = _withExtremum.ConfigureRoot.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
                text.color = color;
            (Style as NodeSliderStyle)?.UpdateTextColor(color);
        }
    }
}
