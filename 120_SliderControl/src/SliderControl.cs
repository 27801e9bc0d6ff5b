/*
 * Wraps a slider extension component as a Control. Every slider setting here is a pass-through
 * property, so the extension holds all the slider's state. OnAwake finds the extension, or adds it
 * if it is missing. It then looks up each part component by a fixed child path and builds the node
 * icon and text template wrappers around objects that the extension owns. OnStart relies on
 * OnAwake having run first, because it uses the NodeIconAsset that OnAwake creates. Members marked
 * [JsonIgnore] are left out of Newtonsoft serialization. The internal parts are opted in with
 * [JsonProperty].
 */
using Common._3dpControl;
using Newtonsoft.Json;
using MeldeLor.UI;

// 080's map of this control fills the parts saved through its non-public [JsonProperty] members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("080_JsonMap")]

namespace SliderControl
{
    /// <summary>
    /// 拼合对象集合
    /// SliderControl
    /// |-Background <br/>
    /// |-Fill Area <br/>
    /// |     |-Fill <br/>
    /// |-Handle Slide Area <br/>
    /// |     |-Handle <br/>
    /// |           |-Popover <br/>
    /// |-InputField <br/>
    /// |-Label <br/>
    /// </summary>
    [UnityEngine.RequireComponent(typeof(MeldeLor.UI.SliderExtension))]
    public class SliderControl : Control
    {
        /// <summary>
        /// Assigned in OnAwake. Every property below dereferences it, so reading or writing any of
        /// them before OnAwake throws a NullReferenceException.
        /// </summary>
        private MeldeLor.UI.SliderExtension _sliderExtension = null;

        /// <summary>
        /// The live Unity slider, exposed for runtime use and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public UnityEngine.UI.Slider Slider => _sliderExtension.Slider;
        [JsonIgnore]
        public UnityEngine.UI.Slider.SliderEvent OnValueChanged => _sliderExtension.OnValueChanged;

        // 滑动条的属性
        public bool Interactable
        {
            get => _sliderExtension.Interactable;
            set => _sliderExtension.Interactable = value;
        }
        /// <summary>
        /// This and the settings below do no checks of their own; whatever the extension does with
        /// a value, such as a MinValue above MaxValue, is what happens.
        /// </summary>
        public Direction Direction
        {
            get => _sliderExtension.Direction;
            set => _sliderExtension.Direction = value;
        }
        public float MaxValue
        {
            get => _sliderExtension.MaxValue;
            set => _sliderExtension.MaxValue = value;
        }
        public float MinValue
        {
            get => _sliderExtension.MinValue;
            set => _sliderExtension.MinValue = value;
        }
        public bool WholeNumbers
        {
            get => _sliderExtension.WholeNumbers;
            set => _sliderExtension.WholeNumbers = value;
        }
        /// <summary>
        /// The current position, stored by the extension.
        /// </summary>
        public float Value
        {
            get => _sliderExtension.Value;
            set => _sliderExtension.Value = value;
        }
        // 额外参数
        public bool ShowPopover
        {
            get => _sliderExtension.ShowPopover;
            set => _sliderExtension.ShowPopover = value;
        }
        public bool ShowText
        {
            get => _sliderExtension.ShowText;
            set => _sliderExtension.ShowText = value;
        }
        public bool ShowInputField
        {
            get => _sliderExtension.ShowInputField;
            set => _sliderExtension.ShowInputField = value;
        }
        public ShowEnum ShowEnum
        {
            get => _sliderExtension.ShowEnum;
            set => _sliderExtension.ShowEnum = value;
        }
        public SliderStyle StyleEnum
        {
            get => _sliderExtension.StyleEnum;
            set => _sliderExtension.StyleEnum = value;
        }
        /// <summary>
        /// NodeStyle is this value cast with "as", so NodeStyle is null unless the style is a
        /// NodeSliderStyle.
        /// </summary>
        public ISliderStyle Style
        {
            get => _sliderExtension.Style;
            set => _sliderExtension.Style = value;
        }

        // 节点图标
        public SliderNodeIconAsset NodeIconAsset { get; set; }
        // 文字
        public SliderTextTemplateControl TextTemplateControl { get; set; }

        // 注入的控件
        [JsonIgnore]
        public NodeSliderStyle NodeStyle => Style as NodeSliderStyle;
        /// <summary>
        /// The part components found in OnAwake. They are internal but serialized through
        /// [JsonProperty].
        /// </summary>
        [JsonProperty]
        internal UnityImageExtend Background { get; set; }
        [JsonProperty]
        internal UnityImageExtend Fill { get; set; }
        [JsonProperty]
        internal UnityImageExtend Handle { get; set; }
        [JsonProperty]
        internal UnityInputField.UnityInputField InputField { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage Popover { get; set; }
        [JsonProperty]
        internal UnityText.UnityText Label { get; set; }

        #region UnityBehaviour method.

        /// <summary>
        /// The base setup runs first. Then the extension is resolved, since the pass-through
        /// properties and both wrappers below read it.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            _sliderExtension = GetComponent<SliderExtension>();
            // A fallback for when the extension component is absent while the control is waking.
            if (!_sliderExtension) _sliderExtension = gameObject.AddComponent<SliderExtension>();

            // These paths must match the hierarchy that SliderFactory mounts. A missing child
            // makes Find return null, and calling GetComponent on it throws.
            Background = transform.Find("Background").GetComponent<UnityImageExtend>();
            Fill = transform.Find("Fill Area/Fill").GetComponent<UnityImageExtend>();
            Handle = transform.Find("Handle Slide Area/Handle").GetComponent<UnityImageExtend>();
            InputField = transform.Find("InputField").GetComponent<UnityInputField.UnityInputField>();
            Popover = transform.Find("Handle Slide Area/Handle/Popover").GetComponent<UnityImage.UnityImage>();
            Label = transform.Find("Label").GetComponent<UnityText.UnityText>();
            // Both wrappers hold the extension's own icon and template objects, so edits made
            // through them change this slider directly.
            NodeIconAsset = new SliderNodeIconAsset(gameObject, _sliderExtension.NodeIcon);
            TextTemplateControl = new SliderTextTemplateControl(_sliderExtension.TemplateText);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Gives every node icon slot that is still empty a blank asset. Slots already set, for
            // example by a skin, keep their asset.
            NodeIconAsset.AllocSprite();

            // Hides the Label's "text" property from the inspector.
            Label.HideInspectorProperty("text");
        }
        #endregion
    }
}
