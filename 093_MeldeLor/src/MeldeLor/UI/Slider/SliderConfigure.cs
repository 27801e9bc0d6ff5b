/*
 * Each slider part binds one named child of the slider's transform, shows or hides it through IsOn
 * and keeps its text in step with the slider. Initialize must run first. It stores the
 * SliderExtension and its transform, and each subclass then finds its child ("Label", "InputField"
 * or "Extremum") and that child's components there. Until then ConfigureRoot is null, and setting
 * IsOn would throw. The ISliderEvent callbacks push changes of direction, range, whole numbers and
 * value into the part. All numbers are shown through NumberFormat.Format.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// An optional part of a SliderExtension (label, input box, popover, extremum labels): a child
    /// object that is shown while IsOn.
    /// </summary>
    public abstract class SliderConfigure
    {
        private bool _isOn;

        /// <summary>
        /// The base setter only stores the flag; each part overrides it to also switch
        /// ConfigureRoot and re-sync its text.
        /// </summary>
        public virtual bool IsOn
        {
            get { return _isOn; }
            set { _isOn = value; }
        }

        /// <summary>
        /// The child object of the part.
        /// </summary>
        public GameObject ConfigureRoot { get; protected set; }

        protected SliderExtension SliderExtension { get; private set; }

        protected Transform Parent { get; private set; }

        /// <summary>
        /// Subclasses call this first, because Parent and SliderExtension are only set here.
        /// </summary>
        public virtual void Initialize(SliderExtension sliderExtension)
        {
            SliderExtension = sliderExtension;
            Parent = sliderExtension.transform;
        }

        /// <summary>
        /// Turns a part upright again while the slider is rotated to vertical.
        /// </summary>
        protected static void KeepUpright(GameObject go, Slider.Direction direction)
        {
            // Horizontal directions give 0 degrees and vertical ones -90; for example, BottomToTop
            // sets a localRotation of (0, 0, -90). The rotation is assigned, not added, so
            // repeated calls do not pile up.
            var angle = direction == Slider.Direction.LeftToRight || direction == Slider.Direction.RightToLeft ? 0 : -90;
            go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }

    /// <summary>
    /// The "Label" child: the current value as text.
    /// </summary>
    public class WithLabel : SliderConfigure, ISliderEvent
    {
        private Text _text;

        public override bool IsOn
        {
            get { return base.IsOn; }
            set
            {
                base.IsOn = value;
                // The child goes active or inactive with the flag, and Refresh then re-reads
                // SliderExtension.Value so the label is current at the moment it appears.
                ConfigureRoot.SetActive(value);
                Refresh();
            }
        }

        public override void Initialize(SliderExtension sliderExtension)
        {
            base.Initialize(sliderExtension);
            // Find returns null when there is no "Label" child, and .gameObject would then throw,
            // so the slider must have that child.
            ConfigureRoot = Parent.Find("Label").gameObject;
            _text = ConfigureRoot.GetComponent<Text>();
            Refresh();
        }

        private void Refresh()
        {
            // Min, max and whole-number changes all come through here and re-read the slider's
            // value instead of using their argument.
            _text.text = NumberFormat.Format(SliderExtension.Value);
        }

        public void OnDirectionChanged(Slider.Direction direction) { KeepUpright(ConfigureRoot, direction); }
        public void OnMinChanged(float min) { Refresh(); }
        public void OnMaxChanged(float max) { Refresh(); }
        public void OnWholeNumbersChanged(bool isWholeNumbers) { Refresh(); }
        /// <summary>
        /// Uses the value that was passed in rather than reading the slider again.
        /// </summary>
        public void OnValueChanged(float value) { _text.text = NumberFormat.Format(value); }
    }

    /// <summary>
    /// The "InputField" child: shows the value and sets the slider from what is typed.
    /// </summary>
    public class WithInputField : SliderConfigure, ISliderEvent
    {
        public InputField InputField { get; private set; }

        public override bool IsOn
        {
            get { return base.IsOn; }
            set
            {
                base.IsOn = value;
                ConfigureRoot.SetActive(value);
                InputField.text = NumberFormat.Format(SliderExtension.Value);
            }
        }

        public override void Initialize(SliderExtension sliderExtension)
        {
            base.Initialize(sliderExtension);
            ConfigureRoot = Parent.Find("InputField").gameObject;
            InputField = ConfigureRoot.GetComponent<InputField>();
            InputField.text = NumberFormat.Format(SliderExtension.Value);
            // The typed text is applied only when editing ends, not on each keystroke.
            InputField.onEndEdit.AddListener(OnEndEdit);
        }

        private void OnEndEdit(string text)
        {
            float value;
            // Parsing uses the invariant culture: "2.5" parses, but "2,5" fails and leaves the
            // slider as it was.
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                SliderExtension.Value = value;
            // The box always ends showing the value the slider took (clamped and rounded).
            InputField.text = NumberFormat.Format(SliderExtension.Value);
        }

        public void OnDirectionChanged(Slider.Direction direction) { KeepUpright(ConfigureRoot, direction); }
        /// <summary>
        /// Range changes leave the box untouched.
        /// </summary>
        public void OnMinChanged(float min) { }
        public void OnMaxChanged(float max) { }

        public void OnWholeNumbersChanged(bool isWholeNumbers)
        {
            // IntegerNumber limits typing to whole numbers, and DecimalNumber allows a fraction.
            InputField.contentType = isWholeNumbers ? InputField.ContentType.IntegerNumber : InputField.ContentType.DecimalNumber;
        }

        public void OnValueChanged(float value)
        {
            InputField.text = NumberFormat.Format(value);
        }
    }

    /// <summary>
    /// The "Extremum" child: the minimum and maximum under the track ends.
    /// </summary>
    public class WithExtremum : SliderConfigure
    {
        private Text _min;
        private Text _max;

        public override bool IsOn
        {
            get { return base.IsOn; }
            set
            {
                base.IsOn = value;
                ConfigureRoot.SetActive(value);
                // Turning the part on or off rewrites both labels from the slider's current
                // minimum and maximum.
                OnMinChanged(SliderExtension.MinValue);
                OnMaxChanged(SliderExtension.MaxValue);
            }
        }

        public override void Initialize(SliderExtension sliderExtension)
        {
            base.Initialize(sliderExtension);
            ConfigureRoot = Parent.Find("Extremum").gameObject;
            // The Extremum child must hold "Min" and "Max" children with a Text each; if either is
            // missing, the lookup throws.
            _min = ConfigureRoot.transform.Find("Min").GetComponent<Text>();
            _max = ConfigureRoot.transform.Find("Max").GetComponent<Text>();
        }

        /// <summary>
        /// The Min and Max texts are turned one by one rather than the Extremum root, so each stays
        /// upright at its own track end.
        /// </summary>
        public void OnDirectionChanged(Slider.Direction direction)
        {
            KeepUpright(_min.gameObject, direction);
            KeepUpright(_max.gameObject, direction);
        }

        public void OnMinChanged(float min) { _min.text = NumberFormat.Format(min); }
        public void OnMaxChanged(float max) { _max.text = NumberFormat.Format(max); }
    }
}
