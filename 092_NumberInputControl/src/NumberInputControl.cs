/*
 * Wraps the NumberInput component on the same GameObject as an editable control, and each
 * inspector-labelled property forwards its get and set straight to that component. OnAwake looks
 * up NumberInput, so no forwarding property works before it runs. BtnPlus, BtnMinus and Input are
 * set by NumberInputControlFactory.Mount, and OnStart then hides those children's inspector
 * properties that this control drives. The input text colour is derived from Interactable and
 * InputTextColorBlock. It is recomputed when Interactable is set and when the colour block raises
 * its change event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityInputField;
using MeldeLor.UI;
using Inspector.UI;
using UnityButton;
using MeldeLor.UI.NumberInput;
using UICommon._3dpControl;

namespace NumberInputControl
{
    /// <summary>
    /// Registered as an IControl under the same key that NumberInputControlFactory and
    /// NumberInputControlInfo.Key use.
    /// </summary>
    [Autofac.Register(typeof(Common._3dpControl.IControl), "NumberInputControl")]
    public class NumberInputControl : Common._3dpControl.Control
    {
        #region 属性
        [InspectorLabel("样式")]
        public Style Style { get { return NumberInput.Style; } set { NumberInput.Style = value; } }
        [InspectorLabel("值类型")]
        public MeldeLor.UI.NumberInput.ValueType ValueType { get { return NumberInput.ValueType; } set { NumberInput.ValueType = value; } }
        [InspectorLabel("可否交互")]
        public bool Interactable
        {
            get
            {
                return NumberInput.Interactable;
            }
            // Setting Interactable also recolours the input text, because the text colour depends
            // on it; the getter does not recolour.
            set
            {
                NumberInput.Interactable = value;
                UpdateInputTextColor();
            }
        }
        [InspectorLabel("最小值")]
        public float MinValue { get { return NumberInput.MinValue; } set { NumberInput.MinValue = value; } }
        [InspectorLabel("最大值")]
        public float MaxValue { get { return NumberInput.MaxValue; } set { NumberInput.MaxValue = value; } }
        [InspectorLabel("步长")]
        public float StepValue { get { return NumberInput.StepValue; } set { NumberInput.StepValue = value; } }
        [InspectorLabel("当前值")]
        public float CurrentValue { get { return NumberInput.CurrentValue; } set { NumberInput.CurrentValue = value; } }
        [InspectorLabel("减按钮尺寸")]
        public float LooseMinusSize { get { return NumberInput.LooseMinusSize; } set { NumberInput.LooseMinusSize = value; } }
        [InspectorLabel("加按钮尺寸")]
        public float LoosePlusSize { get { return NumberInput.LoosePlusSize; } set { NumberInput.LoosePlusSize = value; } }
        [InspectorLabel("加/减按钮尺寸")]
        public float CompactMinusAndPlusSize { get { return NumberInput.CompactMinusAndPlusSize; } set { NumberInput.CompactMinusAndPlusSize = value; } }

        /// <summary>
        /// Only NormalColor and DisableColor affect the text. For example, 50f / 255f ≈ 0.196 gives
        /// the default grey for normal text.
        /// </summary>
        [InspectorLabel("输入框文本颜色")]
        public MeldeLor.UI.ColorBlock InputTextColorBlock { get; set; } = new MeldeLor.UI.ColorBlock
        {
            NormalColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1),
            HightLightColor = new Color(64f / 255f, 158f / 255f, 1f, 1f),
            PressColor = new Color(102f / 255f, 102f / 255f, 102f / 255f, 1f),
            DisableColor = new Color(198f / 255f, 198f / 255f, 198f / 255f, 1),
        };
        #endregion

        public UnityButton.UnityButton BtnPlus;
        public UnityButton.UnityButton BtnMinus;
        public UnityInputField.UnityInputField Input;
        /// <summary>
        /// Filled in OnAwake from this transform; the factory and the skin suite reach PlusGo,
        /// MinusGo and InputGo through it.
        /// </summary>
        internal NumberInput NumberInput;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Every forwarding property and UpdateInputTextColor depend on this lookup finding a
            // NumberInput on the same object.
            NumberInput = transform.GetComponent<NumberInput>();
            // Highlight and press colours are hidden because UpdateInputTextColor never reads
            // them.
            HideInspectorProperty("InputTextColorBlock/HightLightColor");
            HideInspectorProperty("InputTextColorBlock/PressColor");
            // The handler dereferences Input.Text, so a colour change should only be raised once
            // the factory has assigned Input.
            InputTextColorBlock.OnColorChangeEvent.AddListener(UpdateInputTextColor);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The text colour is overwritten by UpdateInputTextColor, so these child settings are
            // hidden rather than left editable on their own.
            BtnPlus.HideInspectorProperty("ControlSelectable/Interactable");
            BtnMinus.HideInspectorProperty("ControlSelectable/Interactable");
            Input.HideInspectorProperty("Content");
            Input.HideInspectorProperty("ContentType");
            Input.Text.HideInspectorProperty("text");
            Input.Text.HideInspectorProperty("color");
            // A placeholder is optional; when it is missing, nothing is marked.
            if (Input.Placeholder != null)
                Input.Placeholder.IsInternalControl = true;
        }

        /// <summary>
        /// Picks the colour from the current state: Interactable false gives DisableColor (198/255
        /// grey by default), otherwise NormalColor.
        /// </summary>
        private void UpdateInputTextColor()
        {
            Input.Text.color = NumberInput.Interactable ? InputTextColorBlock.NormalColor : InputTextColorBlock.DisableColor;
        }

        /// <summary>
        /// Matches the colour-change event's signature, ignores its arguments and recomputes from
        /// the current state.
        /// </summary>
        private void UpdateInputTextColor(Color color, TranstionStaus status)
        {
            UpdateInputTextColor();
        }
    }
}
