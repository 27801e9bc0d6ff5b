/*
 * Turns a ProgressBar component already on a GameObject into a registered control. Its Direction,
 * MinValue, MaxValue and Value properties read and write that bar, and the bar's value-changed
 * event is re-raised through the control's own event. The factory either builds a fresh template
 * with ProgressbarCreator or mounts an existing one. Mounting resolves the UnitySlider and
 * UnityText factories from the container, mounts the slider on the root and the text on the "Text"
 * child, then adds this control and hands it both sub-controls. The info class supplies catalog
 * metadata under the same "ProgressBarControl" key.
 */
using System;
using Autofac;
using Common._3dpControl;
using Newtonsoft.Json;
using MeldeLor.UI;
using UICommon._3dpControl;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;
using Tomato.Exceptions;
using Autofac;
using UICommon;
using UnityImage;

namespace ProgressBarControl
{
    [RegisterAttribute(typeof(IControl), "ProgressBarControl")]
    public class ProgressBarControl : Common._3dpControl.Control
    {
        /// <summary>
        /// JsonIgnore keeps the event out of serialized control state; OnAwake wires it to the
        /// inner ProgressBar's event.
        /// </summary>
        [JsonIgnore]
        public Slider.SliderEvent OnProgressValueChanged { get; set; }= new Slider.SliderEvent();

        public UnitySlider.UnitySlider UnitySlider;
        public UnityText.UnityText Text;
        private ProgressBar _progressBar;
        [Obsolete("该功能已废弃")]
        public StyleMode StyleMode
        {
            get { return _progressBar.StyleMode; }
            set
            {

            }
        }
        /// <summary>
        /// Every property here goes through _progressBar, which stays null until OnAwake runs, so
        /// any access before then throws a NullReferenceException.
        /// </summary>
        public Direction Direction
        {
            get { return _progressBar.Direction; }
            set { 
                _progressBar.Direction = value; 
            }
        }
        public float MaxValue
        {
            get { return _progressBar.MaxValue; }
            set { 
                _progressBar.MaxValue = value;
            }
        }
        public float MinValue
        {
            get { return _progressBar.MinValue; }
            set { _progressBar.MinValue = value; }
        }

        public float Value
        {
            get { return _progressBar.Value; }
            set { _progressBar.Value = value; }
        }
        protected override void OnAwake()
        {
            base.OnAwake();
            _progressBar = GetComponent<ProgressBar>();
            // The null-conditional call lets OnProgressValueChanged be replaced with null without
            // breaking the forwarding from the inner bar.
            _progressBar.OnProgressValueChanged.AddListener((float value) =>
            {
                OnProgressValueChanged?.Invoke(value);
            });
        }
        protected override void OnStart()
        {
            base.OnStart();
            HideSubControlInspector();
        }
        /// <summary>
        /// The sub-controls' own range, value, direction and text entries are hidden, so the
        /// inspector edits them only through this control's properties. This needs UnitySlider and
        /// Text to be set, which Mount does right after adding the component.
        /// </summary>
        private void HideSubControlInspector()
        {
            Text.HideInspectorProperty("text");
            UnitySlider.HideInspectorProperty("ControlSelectable");
            UnitySlider.HideInspectorProperty("Direction");
            UnitySlider.HideInspectorProperty("MaxValue");
            UnitySlider.HideInspectorProperty("MinValue");
            UnitySlider.HideInspectorProperty("Value");
        }
    }

    [RegisterAttribute(typeof(IControlFactory), "ProgressBarControl")]
    public class ProgressBarControlFactory : IControlFactory
    {
        public IControl Create()
        {
            ProgressbarCreator creator = new ProgressbarCreator();
            GameObject obj = creator.Create();
            return Mount(obj);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            // The null check runs before any container lookup, so a null template never reaches
            // the sub-factories.
            if(controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }
            var sliderFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnitySlider");
            if (sliderFactory is null)
            {
                throw new NotFoundComponentException("sliderFactory");
            }
            var unitySlider = (UnitySlider.UnitySlider)sliderFactory.Mount(controlTemplate);
            unitySlider.Handle.IsInternalControl = true;

            // The template must have a direct child named "Text". Otherwise Find returns null and
            // reading its gameObject throws.
            var textTransform = controlTemplate.transform.Find("Text");
            var textFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText");
            if (textFactory is null)
            {
                throw new NotFoundComponentException("textFactory");
            }
            var unityText = textFactory.Mount(textTransform.gameObject);

            // UnitySlider and Text are assigned only after the component has been added, so
            // neither is available while that call is still initialising it.
            var progressBarControl = controlTemplate.AddComponentAndInitialize<ProgressBarControl>();
            progressBarControl.UnitySlider = unitySlider;
            progressBarControl.Text = (UnityText.UnityText)unityText;

            return progressBarControl;
        }
    }
    [RegisterAttribute(typeof(IControlInfo), "ProgressBarControlInfo")]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.PlugControlType, controlType = ControlCatalogAttribute.ControlType.InnerControl)]
    public class ProgressBarControlInfo : IControlInfo
    {
        /// <summary>
        /// The same string is used as the registration key on the control and on the factory, and
        /// as the thumbnail name.
        /// </summary>
        public const string ControlType = "ProgressBarControl";
        public string Type => ControlType;

        public string Thumbnail => ControlType;

        /// <summary>
        /// The texture is fetched from ResourceLoader every time this property is read, keyed by
        /// the type string.
        /// </summary>
        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail(Type);

        public string Tooltip => "进度条";

        public string ControlName => "进度条";
    }
}
