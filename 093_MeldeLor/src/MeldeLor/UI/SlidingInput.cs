/*
 * Keeps a child Slider and a child InputField showing the same number, clamped to Min..Max. Every
 * change funnels into the Value setter. Slider moves arrive through OnSliderValueChange, which
 * rounds in Int mode. Typed text arrives on end of edit through OnInputValueChanged, which parses
 * and clamps it and routes it through the same slider handler. The setter then rewrites the text
 * and the slider position with their listeners detached and raises OnValueChanged. Awake must find
 * both children; before Awake, the setter only stores the clamped value.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 滑动条值变化事件类
    /// </summary>
    [Serializable]
    public class SlidingInputEvent : UnityEvent<float>
    {
    }

    /// <summary>
    /// 带输入框的滑动条控件，支持双向数据绑定
    /// </summary>
    public class SlidingInput : UIBehaviour
    {
        #region Serialized Fields

        [SerializeField] private string _label = "Value";
        [SerializeField] private SlidingInputValueType _valueType = SlidingInputValueType.Float;
        [SerializeField] private float _min = 0;
        [SerializeField] private float _max = 100;
        [SerializeField] private float _value = 0f;

        [SerializeField] private SlidingInputEvent _onValueChanged = new SlidingInputEvent();

        #endregion
        #region Private Fields

        private InputField _inputField;
        private Slider _slider;

        #endregion

        #region Public Properties
        /// <summary>
        /// 滑动条的最小值
        /// </summary>
        public float Min
        {
            get => _min;
            set
            {
                // The two setters check against each other, so moving the range past its current
                // bounds needs the right order. For example, to go from 0..100 to 200..300, set
                // Max to 300 first, since setting Min to 200 while Max is 100 throws. Neither
                // setter re-clamps the stored value.
                if(value>Max)
                    throw new NotSupportedException("最小值不可以大于最大值");
                _min = value;
                if (_slider != null)
                    _slider.minValue = value;
            }
        }

        /// <summary>
        /// 滑动条的最大值
        /// </summary>
        public float Max
        {
            get => _max;
            set
            {
                if (value < Min)
                    throw new NotSupportedException("最大值不可以小于最小值");
                _max = value;
                if (_slider != null)
                    _slider.maxValue = value;
            }
        }

        /// <summary>
        /// 当前滑动条的值，会自动同步到输入框
        /// </summary>
        public float Value
        {
            get => _value;
            set
            {
                // With Min 0 and Max 100, assigning 150 stores 100. No rounding happens here, even
                // in Int mode; rounding only happens in OnSliderValueChange.
                _value = Mathf.Clamp(value, Min, Max);
                if (_slider != null)
                {
                    _inputField.onEndEdit.RemoveListener(OnInputValueChanged);
                    switch (_valueType)
                    {
                        case SlidingInputValueType.Int:
                            // Int mode relies on _value already being whole; 42 prints as "42".
                            _inputField.text = _value.ToString(CultureInfo.InvariantCulture);
                            break;
                        default:
                            // F1 uses the current culture, as float.TryParse in
                            // OnInputValueChanged does, so 33.333 shows as "33.3" and a culture
                            // with a comma separator shows "33,3" and parses it back.
                            _inputField.text = _value.ToString("F1");//保留小数点后一位
                            break;
                    }
                    _inputField.onEndEdit.AddListener(OnInputValueChanged);

                    // Detaching the slider listener keeps the assignment below from calling
                    // OnSliderValueChange and re-entering this setter.
                    _slider.onValueChanged.RemoveListener(OnSliderValueChange);
                    _slider.value = _value;
                    _slider.onValueChanged.AddListener(OnSliderValueChange);
                    // Raised on every assignment after Awake, even when the clamped value did not
                    // change.
                    OnValueChanged?.Invoke(_value);
                }
            }
        }

        /// <summary>
        /// 值改变时触发的回调函数
        /// </summary>
        public SlidingInputEvent OnValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        /// <summary>
        /// 控件标签文本
        /// </summary>
        public string Label
        {
            get => _label;
            set =>  _label = value;
        }
        /// <summary>
        /// 数值类型
        /// </summary>
        public SlidingInputValueType ValueType
        {
            get => _valueType;
            set
            {
                _valueType = value;
                // Reassigning Value reformats the text for the new type; it also raises
                // OnValueChanged.
                Value = Value;
            }
        }
        #endregion

        #region Unity Lifecycle

        /// <summary>
        /// 组件初始化，设置组件引用和事件监听器
        /// </summary>
        protected override void Awake()
        {
            // Searches this GameObject and its children; the first InputField and the first Slider
            // found are used.
            _inputField = transform.GetComponentInChildren<InputField>();
            if (_inputField == null)
                throw new NotSupportedException("滑动输入控件需要一个InputField输入框");
            // The initial text uses invariant formatting rather than the setter's F1, so a
            // serialized 0 shows as "0" until the first change.
            _inputField.text = _value.ToString(CultureInfo.InvariantCulture);
            _inputField.onEndEdit.AddListener(OnInputValueChanged);

            _slider = transform.GetComponentInChildren<Slider>();
            if (_slider == null)
                throw new NotSupportedException("滑动输入控件需要一个Slider滑动条");
            _slider.minValue = Min;
            _slider.maxValue = Max;
            // The slider value is set before its listener is attached, so initialization does not
            // call back into Value. The slider clamps to its own range, while _value itself is not
            // clamped here.
            _slider.value = _value;
            _slider.onValueChanged.AddListener(OnSliderValueChange);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// 滑动条值改变时的回调处理
        /// </summary>
        /// <param name="value">新的滑动条值</param>
        private void OnSliderValueChange(float value)
        {
            //根据数值类型转换滑动条的值
            switch (ValueType)
            {
                // Rounds half up by adding 0.5 and truncating, so 2.5 becomes 3 and 2.49 becomes
                // 2. Negative values truncate toward zero, so -2.7 becomes -2.
                case SlidingInputValueType.Int:
                    Value=(int)(value+0.5f);
                    break;
                default:
                    Value=value;
                    break;
            }
        }

        /// <summary>
        /// 输入框值改变时的回调处理
        /// </summary>
        /// <param name="text">输入框文本内容</param>
        private void OnInputValueChanged(string text)
        {
            if (!float.TryParse(text, out var res))
            {
                // Empty or partial input such as "-" fails to parse and is replaced by "0" when
                // editing ends. That write does not re-enter this handler.
                res = 0;
                _inputField.text = "0";
            }
            // With Max 100, typing 250 gives 100; in Int mode, typing 7.6 gives 8 through the
            // slider handler's rounding.
            float value = Mathf.Clamp(res, Min, Max);
            OnSliderValueChange(value);
        }

        #endregion
    }

}
