/*
 * Wraps a Unity UI Slider as a Control, forwarding direction, range, whole-number mode, value and
 * change event to the required Slider component. The Slider is fetched in OnAwake, so the
 * forwarding properties throw a null reference until Awake has run. OnStart then gives each of the
 * three image parts an empty sprite source when none is set.
 */
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.UI;
using UnityImage;

namespace UnitySlider
{
    [RequireComponent(typeof(Slider))]
    public class UnitySlider : Control
    {
        [HideIn_Inspector]
        public UnityImage.UnityImage Background;
        [HideIn_Inspector]
        public UnityImage.UnityImage Fill;
        [HideIn_Inspector]
        public UnityImage.UnityImage Handle;

        public ControlSelectable ControlSelectable { get; set; }

        public Slider.Direction Direction
        {
            get => Slider.direction;
            // Passing true also flips the RectTransform layout for the new direction instead of
            // only storing it.
            set => Slider.SetDirection(value, true);
        }

        public float MinValue { get => Slider.minValue; set => Slider.minValue = value; }

        public float MaxValue { get => Slider.maxValue; set => Slider.maxValue = value; }

        public bool WholeNumbers { get => Slider.wholeNumbers; set => Slider.wholeNumbers = value; }

        public float Value { get => Slider.value; set => Slider.value = value; }

        [JsonIgnore]
        public Slider.SliderEvent OnValueChanged { get => Slider.onValueChanged; set => Slider.onValueChanged = value; }

        [JsonIgnore]
        public Slider Slider { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();

            Slider = GetComponent<Slider>();
            // ControlSelectable is built over the Slider just fetched, so it must come after
            // GetComponent.
            ControlSelectable = new ControlSelectable(Slider);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Background, Fill and Handle must be assigned before Start runs or these lines throw;
            // an existing sprite source is kept.
            Background.ImageSource = Background.ImageSource ?? new NAssetsDatabase.AssetSprite();
            Fill.ImageSource = Fill.ImageSource ?? new NAssetsDatabase.AssetSprite();
            Handle.ImageSource = Handle.ImageSource ?? new NAssetsDatabase.AssetSprite();
        }
    }
}
