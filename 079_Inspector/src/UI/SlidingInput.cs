/*
 * Keeps a text field and a slider found among this object's children bound to one clamped float
 * value. Awake locates both widgets, applies the range and value type, then subscribes the two
 * change handlers. A change from either widget is clamped, stored in _value, reported through
 * OnValueChanged, and written back into both widgets. Every write-back is wrapped in
 * Deregister/Register, so the write does not call the handlers again.
 */
using System;
using Inspector.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Inspector.UI
{
    /// <summary>
    /// Awake must run before Value or ValueType is set, because those setters use the widgets
    /// without a null check.
    /// </summary>
    public class SlidingInput : UIBehaviour
    {
        private InputField _inputField;
        private Slider _slider;
        [SerializeField]
        private string _label = "Value";
        [SerializeField]
        private SlidingInputValueType _valueType = SlidingInputValueType.Float;
        [SerializeField]
        private float _min = 0;
        [SerializeField]
        private float _max = 100;
        [SerializeField]
        private float _value = 0;
        [SerializeField]
        private SlidingInputEvent _onValueChanged = new SlidingInputEvent();

        public float Min
        {
            get { return _min; }
            set
            {
                // The check runs against the current Max, so moving a [0,100] range to [200,300]
                // needs Max set before Min.
                if (value > Max)
                {
                    throw new NotSupportedException("最小值不可以大于最大值");
                }
                _min = value;
                if (_slider != null)
                {
                    _slider.minValue = value;
                }
            }
        }

        public float Max
        {
            get { return _max; }
            set
            {
                if (value < Min)
                {
                    throw new NotSupportedException("最大值不可以小于最小值");
                }
                _max = value;
                if (_slider != null)
                    _slider.maxValue = value;
            }
        }

        public float Value
        {
            get { return _value; }
            set
            {
                // For example, with range [0,100], setting 150 stores 100.
                value = Mathf.Clamp(value, Min, Max);
                // If the clamped value equals the stored one, nothing is synced and no event is
                // raised.
                if (!SetPropertyUtility.SetStruct(ref _value, value)) return;
                Deregister();
                _inputField.text = StringUtils.ToString(value);
                _slider.value = value;
                Register();
                if (OnValueChanged != null)
                {
                    OnValueChanged.Invoke(_value);
                }
            }
        }

        public SlidingInputEvent OnValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public SlidingInputValueType ValueType
        {
            get { return _valueType; }
            set
            {
                _valueType = value;
                // Float allows free text and a continuous slider. Any other type restricts the
                // field to integers and snaps the slider to whole numbers.
                if (value == SlidingInputValueType.Float)
                {
                    _inputField.contentType = InputField.ContentType.Standard;
                    _slider.wholeNumbers = false;
                }
                else
                {
                    _inputField.contentType = InputField.ContentType.IntegerNumber;
                    _slider.wholeNumbers = true;
                }
            }
        }

        protected override void Awake()
        {
            _inputField = transform.GetComponentInChildren<InputField>();
            _slider = transform.GetComponentInChildren<Slider>();
            // The range is applied before Register, so a slider clamp during setup does not reach
            // OnSliderValueChange. The stored _value is not pushed into the widgets here.
            _slider.minValue = Min;
            _slider.maxValue = Max;
            // Runs the ValueType setter so the widget modes match the serialized type.
            ValueType = _valueType;
            Register();
        }

        private void OnSliderValueChange(float value)
        {
            value = Mathf.Clamp(value, Min, Max);
            if (_valueType == SlidingInputValueType.Float)
            {
                // In Float mode the value is rounded to two decimals through text. For example,
                // 3.14159 becomes "3.14" and then 3.14.
                var s = value.ToString("F2");
                value = StringUtils.ToFloat(s);
            }
            _value = value;
            // Raised on every slider move, even when the rounded value equals the previous one,
            // and before the widgets are resynced.
            if (OnValueChanged != null)
            {
                OnValueChanged.Invoke(_value);
            }
            Deregister();
            _inputField.text = StringUtils.ToString(value);
            // The slider is written back only when clamping or rounding changed the value.
            if (_slider.value != value)
                _slider.value = value;
            Register();
        }

        private void OnInputValueChanged(string text)
        {
            if (_valueType == SlidingInputValueType.Float)
            {
                float v = StringUtils.ToFloat(text);
                float clamped = Mathf.Clamp(v, Min, Max);
                // The clamped value is compared with the stored one. If it is unchanged, no event
                // is raised. Out-of-range text is still replaced. For example, with Max 100 and
                // _value 100, typing "150" resets the text to "100".
                if (_value == clamped)
                {
                    if (clamped != v)
                    {
                        Deregister();
                        _inputField.text = StringUtils.ToString(clamped);
                        Register();
                    }
                }
                else
                {
                    // A real change is stored, announced, and then mirrored into both widgets.
                    _value = clamped;
                    if (OnValueChanged != null)
                    {
                        OnValueChanged.Invoke(_value);
                    }
                    Deregister();
                    _inputField.text = StringUtils.ToString(clamped);
                    _slider.value = clamped;
                    Register();
                }
            }
            else
            {
                // Integer mode parses an int, but the clamp and the stored value remain floats.
                int v = StringUtils.ToInt(text);
                float clamped = Mathf.Clamp(v, Min, Max);
                if (_value == clamped)
                {
                    if (clamped != v)
                    {
                        Deregister();
                        _inputField.text = StringUtils.ToString(clamped);
                        Register();
                    }
                }
                else
                {
                    _value = clamped;
                    if (OnValueChanged != null)
                    {
                        OnValueChanged.Invoke(_value);
                    }
                    Deregister();
                    _inputField.text = StringUtils.ToString(clamped);
                    _slider.value = clamped;
                    Register();
                }
            }
        }

        /// <summary>
        /// Detaches both handlers so that programmatic writes to the widgets do not re-enter them.
        /// Each call is paired with a later Register.
        /// </summary>
        private void Deregister()
        {
            _inputField.onValueChanged.RemoveListener(OnInputValueChanged);
            _slider.onValueChanged.RemoveListener(OnSliderValueChange);
        }

        private void Register()
        {
            _inputField.onValueChanged.AddListener(OnInputValueChanged);
            _slider.onValueChanged.AddListener(OnSliderValueChange);
        }
    }
}
