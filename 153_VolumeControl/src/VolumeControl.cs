/*
 * Wraps a MeldeLor.UI.VolumeControl component on the same GameObject and exposes its range, value
 * and interactable state through pass-through properties. It also holds the slider and mute-toggle
 * sub-controls, which the factory assigns after adding this component. OnAwake must run before any
 * property is read or written, because each one dereferences the cached component. At start it
 * hides some inspector entries of both sub-controls, including the slider's own range and value
 * entries, which this control exposes instead.
 */
using Autofac;
using Common._3dpControl;
using Newtonsoft.Json;
using MeldeLor.UI;
using UnityEngine;
using UnitySlider;
using Control = Common._3dpControl.Control;

namespace VolumeControl
{
    /// <summary>
    /// 音量控件
    /// </summary>
    [Register(typeof(IControl), "VolumeControl")]
    public class VolumeControl: Control
    {
        /// <summary>
        /// 音量滑块
        /// </summary>
        public UnitySlider.UnitySlider UnitySlider;

        /// <summary>
        /// 静音按钮
        /// </summary>
        public UnityToggle.UnityToggle Icon;

        /// <summary>
        /// Set in OnAwake and used by every property below, so it is null until OnAwake has run.
        /// </summary>
        private global::MeldeLor.UI.VolumeControl _volumeControl;

        /// <summary>
        /// 滑块最大值
        /// </summary>
        public float MaxValue
        {
            get => _volumeControl.MaxValue;
            set => _volumeControl.MaxValue = value;
        }

        /// <summary>
        /// 滑块最小值
        /// </summary>
        public float MinValue
        {
            get => _volumeControl.MinValue;
            set => _volumeControl.MinValue = value;
        }

        /// <summary>
        /// 音量值
        /// </summary>
        public float Value
        {
            get => _volumeControl.Value;
            set => _volumeControl.Value = value;
        }

        /// <summary>
        /// 音量控件是否可交互 （已弃用）
        /// </summary>
        [System.Obsolete("该功能已经废弃")]
        [HideInInspector]
        [JsonIgnore]
        public bool IsInteractable
        {
            get => _volumeControl.IsInteractable;
            // Writes are discarded while reads still report the wrapped component's state, and
            // JsonIgnore keeps the property out of serialized data.
            set { }
        }



        protected override void OnAwake()
        {
            base.OnAwake();
            // GetComponent searches only this GameObject, not its children.
            _volumeControl= GetComponent< global::MeldeLor.UI.VolumeControl>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // UnitySlider and Icon must already be assigned here, since HideSubControlInspector
            // dereferences both.
            HideSubControlInspector();
        }

        private void HideSubControlInspector()
        {
            //Slider
            {
                UnitySlider.HideInspectorProperty("Direction");
                UnitySlider.HideInspectorProperty("MaxValue");
                UnitySlider.HideInspectorProperty("MinValue");
                UnitySlider.HideInspectorProperty("Value");
            }

            //Toggle
            {
                // The slash-separated key names a property nested inside the toggle's selectable
                // part.
                Icon.HideInspectorProperty("ControlSelectable/Interactable");
                Icon.HideInspectorProperty("TextSelectableColor");
            }
        }
    }
}
