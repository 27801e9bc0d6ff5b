/*
 * Pairs range data widgets with slider views. RangeInt and RangeFloat only hold the bounds.
 * UIRangeInt and UIRangeFloat build a sliding input in OnStart, copy the bounds into it once, and
 * relay values both ways: property changes go into the slider, and slider changes go back into
 * Value.
 */
using System;
using Inspector.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    [WidgetDrawer(typeof(UIRangeInt))]
    class RangeInt : Widget
    {
        public int Min { get; set; }

        public int Max { get; set; }
        
        public RangeInt()
        {
            Layout = new LayoutEntry();
        }
    }
    
    [WidgetDrawer(typeof(UIRangeFloat))]
    class RangeFloat : Widget
    {
        public float Min { get; set; }

        public float Max { get; set; }
        
        public RangeFloat()
        {
            Layout = new LayoutEntry();
        }
    }
    
    class UIRangeInt : UIWidget<RangeInt> 
    {
        public int Min => TargetWidget.Min;
        public int Max => TargetWidget.Max;

        private SlidingInput _slidingInput;
        
        protected override void OnStart()
        {
            base.OnStart();
            GameObject go = Factory.CreateSliderInput();
            go.transform.SetParent(transform,false);
            _slidingInput = go.GetComponent<SlidingInput>();
            _slidingInput.ValueType = SlidingInputValueType.Int;
            _slidingInput.Min = Min;
            _slidingInput.Max = Max;
            _slidingInput.OnValueChanged.AddListener(OnValueChanged);
        }
        
        /// <summary>
        /// Moves the value from the property to the slider. The boxed value is unboxed, so it must
        /// be a boxed int, or an InvalidCastException is thrown.
        /// </summary>
        protected override void OnValueChanged(object value)
        {
            _slidingInput.Value = (int)value;
        }

        /// <summary>
        /// Moves the value from the slider to the property. The float is truncated toward zero, so
        /// 2.7 becomes 2 and -2.7 becomes -2.
        /// </summary>
        private void OnValueChanged(float value)
        {
            Value = (int) value;
        }
    }

    class UIRangeFloat : UIWidget<RangeFloat>
    {
        public float Min => TargetWidget.Min;

        public float Max => TargetWidget.Max;

        private SlidingInput _slidingInput;
        
        protected override void OnStart()
        {
            base.OnStart();
            GameObject go = Factory.CreateSliderInput();
            go.transform.SetParent(transform,false);
            _slidingInput = go.GetComponent<SlidingInput>();
            
            _slidingInput.ValueType = SlidingInputValueType.Float;
            _slidingInput.Min = Min;
            _slidingInput.Max = Max;
            _slidingInput.OnValueChanged.AddListener(OnValueChanged);
        }
        
        protected override void OnValueChanged(object value)
        {
            // The value must be a boxed float; any other boxed type throws InvalidCastException on
            // unboxing.
            _slidingInput.Value = (float)value;
        }

        private void OnValueChanged(float value)
        {
            Value = value;
        }
    }
}
