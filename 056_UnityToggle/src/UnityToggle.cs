/*
 * Defines a toggle control built on Unity's UI Toggle, along with its factory, skin and catalog
 * entry. The factory takes a template GameObject, mounts its Background, Background/Checkmark and
 * Label children through the factories keyed "UnityImage" and "UnityText", then adds the
 * UnityToggle component and stores those child controls in its fields. On awake the component
 * caches the Toggle, forwards its value changes and wraps it in a ControlSelectable. The skin
 * reads these fields later, so it needs a toggle that Mount has already wired.
 */
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using MeldeLor.UI;
using System;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityImage;
using UnityText;

namespace UnityToggle
{
    /// <summary>
    /// 皮肤
    /// </summary>
    [Register(typeof(SkinSuiteBase), typeof(UnityToggle))]
    public class UnityToggleSkin : SkinSuiteBase
    {
        /// <summary>
        /// 默认皮肤包唯一标识符
        /// </summary>
        public override string DefaultIdentifier { get; set; } = string.Empty;

        /// <summary>
        /// 正常状态下的样式名
        /// </summary>
        public string Normal = string.Empty;

        /// <summary>
        /// 高亮状态下的样式名
        /// </summary>
        public string Highlight = string.Empty;

        /// <summary>
        /// 按下状态下的样式名
        /// </summary>
        public string Pressed = string.Empty;

        /// <summary>
        /// 禁用状态下的样式名
        /// </summary>
        public string Disable = string.Empty;

        /// <summary>
        /// 背景样式名
        /// </summary>
        public string Background = string.Empty;

        /// <summary>
        /// 勾选标记样式名
        /// </summary>
        public string Checkmark = string.Empty;

        /// <summary>
        /// Registers three skin entries on the target: a SelectableSkinSuite carrying the
        /// Highlight, Pressed and Disable style names, then a background sprite and a checkmark
        /// sprite from the pack named by DefaultIdentifier.
        /// </summary>
        protected override void OnApply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            // Expects the target to hold a UnityToggle whose image fields were set by the
            // factory's Mount.
            UnityToggle unityToggle = target.GetComponent<UnityToggle>();
            RegisterAsSkin(target, new SelectableSkinSuite(unityToggle.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = Highlight,
                Pressed = Pressed,
                Disable = Disable
            });
            UnityImage.UnityImage image = unityToggle.BackgroundImageControl;
            // The sprite is looked up in the SkinSuite category under the asset name in Background
            // and bound to the image control's "ImageSource" property.
            RegisterAsSkin(image, "ImageSource", new NAssetsDatabase.AssetSprite
            {
                Category = NAssetsDatabase.Category.SkinSuite,
                PackIdentifier = DefaultIdentifier,
                Asset = Background
            });
            UnityImage.UnityImage checkmarkImage = unityToggle.CheckmarkImageControl;
            RegisterAsSkin(checkmarkImage, "ImageSource", new NAssetsDatabase.AssetSprite
            {
                Category = NAssetsDatabase.Category.SkinSuite,
                PackIdentifier = DefaultIdentifier,
                Asset = Checkmark
            });
        }
    }
    [Register(typeof(IControl), "UnityToggle")]
    public class UnityToggle : Control
    {
        /// <summary>
        /// Replaced in OnAwake by a new wrapper around the cached Toggle.
        /// </summary>
        [ShowInInspector]
        public ControlSelectable ControlSelectable;
        public UnityImage.UnityImage BackgroundImageControl;
        public UnityImage.UnityImage CheckmarkImageControl;
        public UnityText.UnityText Label;

        /// <summary>
        /// Cached by RegisterComponent during OnAwake; IsOn and the value-change forwarding both
        /// depend on it, so IsOn must not be used before then.
        /// </summary>
        private Toggle _toggle;

        // Always saved (its serializer skips default values): a toggle starts on, a radio's or check box's (093's CustomToggle) off.
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool IsOn
        {
            get
            {
                return _toggle.isOn;
            }
            set
            {
                // Setting isOn through the Toggle raises its onValueChanged when the value
                // differs, which in turn fires OnValueChanged.
                _toggle.isOn = value;
            }
        }

        [InspectorLabel("文本颜色")]
        public MeldeLor.UI.ColorBlock TextSelectableColor
        {
            get
            {
                // Both the getter and the setter expect a TextSelectableColor component on the
                // same GameObject.
                return gameObject.GetComponent<TextSelectableColor>().ColorBlock;
            }
            set
            {
                gameObject.GetComponent<TextSelectableColor>().ColorBlock = value;
            }
        }

        /// <summary>
        /// Not serialized; listeners receive the new on/off value each time the Toggle reports a
        /// change.
        /// </summary>
        [JsonIgnore]
        public Toggle.ToggleEvent OnValueChanged = new Toggle.ToggleEvent();

        protected override void OnAwake()
        {
            base.OnAwake();
            // Must run before SetTransition, which wraps the _toggle that this call caches.
            RegisterComponent();
            SetTransition();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Hides the label's own color property in the inspector, while text color remains
            // editable through TextSelectableColor.
            Label.HideInspectorProperty(nameof(Label.color));
        }

        private void RegisterComponent()
        {
            _toggle = transform.GetComponent<Toggle>();
            // The lambda reads OnValueChanged at call time, so if the field is later given a new
            // event object, that object still receives the values.
            _toggle.onValueChanged.AddListener(value =>
            {
                OnValueChanged?.Invoke(value);
            });
        }

        private void SetTransition()
        {
            ControlSelectable = new ControlSelectable(_toggle);
        }
    }

    [Register(typeof(IControlFactory), "UnityToggle")]
    public class UnityToggleFactory : IControlFactory
    {
        public IControl Create()
        {
            UguiToggleCreator uguiToggleCreator = new UguiToggleCreator();
            GameObject controlTemplate = uguiToggleCreator.Create();
            // Create and Mount share the same wiring; Create only supplies a freshly built
            // template.
            return Mount(controlTemplate);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException(nameof(controlTemplate));
            }
            // Find expects these exact child paths; if a child or its Image is missing, the
            // chained call throws a NullReferenceException.
            var image = controlTemplate.transform.Find("Background").GetComponent<Image>();
            IControl imageControl = MountImage(image.gameObject);
            var checkmarkImage = controlTemplate.transform.Find("Background/Checkmark").GetComponent<Image>();
            IControl imageControl2 = MountImage(checkmarkImage.gameObject);
            var text = controlTemplate.transform.Find("Label");
            IControl textControl = MountText(text.gameObject);
            // The component is added only after the three children are mounted, and the casts
            // below expect the keyed factories to return UnityImage and UnityText instances.
            UnityToggle unityToggle = controlTemplate.AddComponentAndInitialize<UnityToggle>();
            unityToggle.BackgroundImageControl = (UnityImage.UnityImage)imageControl;
            unityToggle.CheckmarkImageControl = (UnityImage.UnityImage)imageControl2;
            unityToggle.Label = (UnityText.UnityText)textControl;
            return unityToggle;
        }

        private IControl MountImage(GameObject controlTemplate)
        {
            // Reuses the image factory's Mount on the existing child object and throws
            // NotFoundComponentException if resolution yields null.
            IControlFactory controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage") ?? throw new Tomato.Exceptions.NotFoundComponentException(nameof(controlFactory));
            return controlFactory.Mount(controlTemplate);
        }

        private IControl MountText(GameObject controlTemplate)
        {
            // Same pattern as MountImage, but for the Label child through the factory keyed
            // "UnityText".
            IControlFactory controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText") ?? throw new Tomato.Exceptions.NotFoundComponentException(nameof(controlFactory));
            return controlFactory.Mount(controlTemplate);
        }
    }

    [Register(typeof(IControlInfo), "UnityToggleInfo")]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Control,
        controlType = ControlCatalogAttribute.ControlType.Empty)]
    public class UnityToggleInfo : IControlInfo
    {
        /// <summary>
        /// Matches the key used by the control and factory registrations; Type, Tooltip and
        /// ControlName all return it.
        /// </summary>
        public const string ControlType = "UnityToggle";

        public string Type => ControlType;

        public string Thumbnail => "Toggle";

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("ImageControl");

        public string Tooltip => ControlType;

        public string ControlName => ControlType;
    }
}
