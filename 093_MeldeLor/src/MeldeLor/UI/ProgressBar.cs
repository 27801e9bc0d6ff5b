using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// How a progress bar draws its value.
    /// </summary>
    public enum StyleMode
    {
        Liner = 0,
    }

    /// <summary>
    /// A read-only bar over a Slider: the direction is the slider's, horizontal from the left,
    /// vertical from the bottom.
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private StyleMode _styleMode = StyleMode.Liner;
        [SerializeField]
        private Direction _direction = Direction.Horizontal;

        public Slider Slider
        {
            get { return _slider != null ? _slider : (_slider = GetComponent<Slider>()); }
            set { _slider = value; }
        }

        public float MinValue
        {
            get { return Slider.minValue; }
            set { Slider.minValue = value; }
        }

        public float MaxValue
        {
            get { return Slider.maxValue; }
            set { Slider.maxValue = value; }
        }

        /// <summary>
        /// Clamped to the range by the slider.
        /// </summary>
        public float Value
        {
            get { return Slider.value; }
            set { Slider.value = value; }
        }

        /// <summary>
        /// The slider's value event: raised with each new value.
        /// </summary>
        public Slider.SliderEvent OnProgressValueChanged
        {
            get { return Slider.onValueChanged; }
        }

        public StyleMode StyleMode
        {
            get { return _styleMode; }
            set { _styleMode = value; }
        }

        public Direction Direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                Slider.direction = value == Direction.Horizontal ? Slider.Direction.LeftToRight : Slider.Direction.BottomToTop;
            }
        }
    }

    /// <summary>
    /// Shows the bar's value as a percentage with two decimals in its Text child.
    /// </summary>
    public class DefaultProgressDisplay : MonoBehaviour
    {
        private Slider _slider;
        private Text _text;

        private void Awake()
        {
            _slider = GetComponent<Slider>();
            _text = GetComponentInChildren<Text>(true);
            _slider.onValueChanged.AddListener(OnValueChanged);
            OnValueChanged(_slider.value);
        }

        private void OnDestroy()
        {
            if (_slider != null) _slider.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void OnValueChanged(float value)
        {
            if (_text != null) _text.text = (_slider.normalizedValue * 100f).ToString("f2") + "%";
        }
    }
}
