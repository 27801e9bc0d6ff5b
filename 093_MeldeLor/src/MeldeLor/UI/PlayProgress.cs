using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Sprite names of the play progress skin set.
    /// </summary>
    public class PlayProgressSkinDefine
    {
        public string BackgroundNormal = "播放进度条_面板_底板";
        public string FillNormal = "播放进度条_面板_当前值区域_normal";
        public string CacheNormal = "播放进度条_面板_缓冲区域";
        public string HandleNormal = "播放进度条_面板_滑块_normal";
        public string HandlePressed = "播放进度条_面板_滑块_pressed";
        public string HandleDisabled = "播放进度条_面板_滑块_disabled";
    }

    /// <summary>
    /// A playback bar over a Slider: Value is the played position, CacheValue the buffered one,
    /// drawn by the CacheFill under "Fill Area" as a share of the range.
    /// </summary>
    [RequireComponent(typeof(Slider))]
    public class PlayProgress : MonoBehaviour
    {
        private Slider _slider;
        private float _cacheValue;

        public Slider Slider
        {
            get { return _slider != null ? _slider : (_slider = GetComponent<Slider>()); }
        }

        public float MinValue
        {
            get { return Slider.minValue; }
            set { Slider.minValue = value; UpdateCache(); }
        }

        public float MaxValue
        {
            get { return Slider.maxValue; }
            set { Slider.maxValue = value; UpdateCache(); }
        }

        public float Value
        {
            get { return Slider.value; }
            set { Slider.value = value; }
        }

        /// <summary>
        /// Clamped to the range.
        /// </summary>
        public float CacheValue
        {
            get { return _cacheValue; }
            set
            {
                _cacheValue = Mathf.Clamp(value, MinValue, MaxValue);
                UpdateCache();
                CheckCache();
            }
        }

        /// <summary>
        /// Raised with the played value whenever it is set (or dragged) past the buffered value, or the buffered
        /// value is set below it.
        /// </summary>
        public CacheEvent OnRapidCacheRequired { get; set; } = new CacheEvent();

        private void Awake()
        {
            Slider.onValueChanged.AddListener(value => CheckCache());
        }

        private void CheckCache()
        {
            if (_cacheValue < Value && OnRapidCacheRequired != null) OnRapidCacheRequired.Invoke(Value);
        }

        private void UpdateCache()
        {
            _cacheValue = Mathf.Clamp(_cacheValue, MinValue, MaxValue);
            var cache = transform.Find("Fill Area/CacheFill");
            var fill = cache != null ? cache.GetComponent<CacheFill>() : null;
            if (fill != null) fill.Ratio = Mathf.InverseLerp(MinValue, MaxValue, _cacheValue);
        }
    }
}
