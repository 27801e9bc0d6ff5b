/*
 * A MonoBehaviour that couples a volume Slider with a mute Toggle found on a child named by
 * VolumeDefine.IconName. Awake subscribes to both controls. Moving the slider stores the value,
 * updates the icon's state and graphics, and turns muting on or off. Toggling the icon sets the
 * slider to 0 or back to the stored value. Each handler changes the other control with its own
 * listener removed first, so the two handlers never trigger each other.
 */
using System;
using System.Collections.Generic;
using MeldeLor.UI.Volume.Style;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class VolumeControl : MonoBehaviour
    {
        /// <summary>
        /// 音量方向 垂直方向是从上往下，0值为上，水平方向从左为0值
        /// </summary>
        [SerializeField] private Direction _direction;

        /// <summary>
        /// 交互开关状态
        /// </summary>
        [SerializeField] private bool _isInteractable = true;

        /// <summary>
        /// Styles are created on the first set of Direction. Only Horizontal and Vertical are
        /// registered, so any other value is stored without changing the layout.
        /// </summary>
        private readonly Dictionary<Direction, IVolumeStyle> _volumeStyles = new Dictionary<Direction, IVolumeStyle>(2);
        /// <summary>
        /// The last value the slider reported; the icon restores it when un-muting.
        /// </summary>
        private float _previousValue = 0;

        public VolumeControl ()
        {

        }
        [Obsolete("该接口已经废弃，请不要使用；如需修改方向直接通过修改旋转角度")] public Direction Direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                if (_volumeStyles.Count == 0)
                {
                    _volumeStyles.Add(Direction.Horizontal,new HorizontalVolumeStyle(gameObject));
                    _volumeStyles.Add(Direction.Vertical,new VerticalVolumeStyle(gameObject));
                }
                if (_volumeStyles.ContainsKey(value))
                {
                    _volumeStyles[value].Show();
                }
            }
        }

        /// <summary>
        /// 交互开关状态
        /// </summary>
        public bool IsInteractable
        {
            get { return _isInteractable; }
            set
            {
                _isInteractable = value;
                Slider.interactable = value;
                Icon.interactable = value;
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public float MinValue
        {
            get { return Slider.minValue; }
            // Clamped to the range from 0 to the current maximum. For example, with a maximum of
            // 1, setting 2 gives 1 and setting -3 gives 0.
            set { Slider.minValue = Mathf.Clamp(value, 0, Slider.maxValue); }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public float MaxValue
        {
            get { return Slider.maxValue; }
            // Never set below the current minimum, so the range cannot become inverted.
            set { Slider.maxValue = Mathf.Max(value, Slider.minValue); }
        }

        /// <summary>
        /// 当前值（最大值和最小值内）
        /// </summary>
        public float Value
        {
            get { return Slider.value; }
            set { Slider.value = Mathf.Clamp(value, Slider.minValue, Slider.maxValue); }
        }
        
        private Toggle _icon;
        private Slider _slider;

        public Toggle Icon
        {
            // Both components are found once and cached. Icon is taken from a direct child named
            // by VolumeDefine.IconName, and Slider is the first one found on this object or its
            // children.
            get { return _icon ?? (_icon = transform.Find(VolumeDefine.IconName).GetComponent<Toggle>()); }
        }
        public Slider Slider
        {
            get { return _slider ?? (_slider = gameObject.GetComponentInChildren<Slider>()); }
        }

        private void Awake()
        {
            // The starting value is recorded before subscribing, so the first icon toggle has a
            // value to return to.
            _previousValue = Slider.value;

            Icon.onValueChanged.AddListener(OnIconValueChanged);
            Slider.onValueChanged.AddListener(OnProgressValueChanged);
        }

        private void OnIconValueChanged(bool isOn)
        {
            // If the last slider value was 0, there is nothing to restore, so the control stays
            // muted whichever way the icon was toggled.
            if (IsZeroValue(_previousValue))//如果之前是0值
            {
                UpdateMuteStaus(0);
                UpdateSkinVisiable(false);
                return;
            }

            UpdateSkinVisiable(!isOn);
            // Turning the icon off sets the slider to 0 through UpdateMuteStaus, which does not
            // call OnProgressValueChanged, so _previousValue keeps the old volume. For example, at
            // 0.6 the toggle goes to 0 and then back to 0.6.
            UpdateMuteStaus(isOn ? _previousValue : 0);
        }

        private void OnProgressValueChanged(float value)
        {
            bool isZeroVolume = IsZeroValue(value);

            // This is stored even when it is 0, which makes a later icon toggle stay muted.
            _previousValue = value;
            UpdateSkinVisiable(isZeroVolume);
            UpdateMuteStaus(isZeroVolume ? 0 : _previousValue);

            // The icon can be used only while the volume is above zero and the whole control is
            // interactable.
            Icon.interactable = !isZeroVolume && _isInteractable;

            // The icon state is changed with its handler detached, so the toggle does not feed
            // back into the slider.
            Icon.onValueChanged.RemoveListener(OnIconValueChanged);
            Icon.isOn = !isZeroVolume;
            Icon.onValueChanged.AddListener(OnIconValueChanged);
        }

        private void UpdateMuteStaus(float value)
        {
            Slider.onValueChanged.RemoveListener(OnProgressValueChanged);
            Slider.value = value;
            Slider.onValueChanged.AddListener(OnProgressValueChanged);
        }
        /// <summary>
        /// 更新图标
        /// </summary>
        /// <param name="isOn"></param>
        public void UpdateSkinVisiable(bool isOn)
        {
            // The two graphics are opposites: the target graphic's Image is shown when isOn is
            // true, and the toggle graphic's object is shown when it is false.
            Icon.targetGraphic.GetComponent<Image>().enabled = isOn;
            Icon.graphic.gameObject.SetActive(!isOn);
        }

        private bool IsZeroValue(float value)
        {
            // float.Epsilon is the smallest positive float, so this matches only zero and the
            // smallest values on either side of it.
            return value >= -float.Epsilon && value <= float.Epsilon;
        }
    }
}
