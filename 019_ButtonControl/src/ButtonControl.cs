/*
 * Defines a button control for the UI editor, along with its factory, catalog entry and skin
 * suite. The factory mounts the template's "Text" and "Icon" children through factories looked up
 * by key in the Autofac container, adds a ButtonControl to the template root, mounts the root's
 * own image, and stores all three references on the control. On awake, the control takes the
 * Image, Button and ButtonExtension from its own GameObject and forwards Button clicks to its
 * OnClick event. The skin suite depends on the ControlSelectable created at awake and the
 * ImageControl set by Mount.
 */
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using MeldeLor.UI;
using System;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ButtonControl
{
    public class ButtonClickedEvent : UnityEvent
    {
        public ButtonClickedEvent()
        {
        }
    }

    [RegisterAttribute(typeof(IControl), ButtonControlInfo.ControlType)]
    public class ButtonControl : Common._3dpControl.Control
    {
        public UnityText.UnityText TextControl;
        public ImageControl.ImageControl Icon;
        /// <summary>
        /// 外部背景图片
        /// </summary>
        public ImageControl.ImageControl ImageControl;

        private UnityEngine.UI.Image _image;
        private UnityEngine.UI.Button _button;
        private ButtonExtension _buttonExtension;

        /// <summary>
        /// Delegates to the ButtonExtension cached in OnAwake, so it only works after awake has
        /// run.
        /// </summary>
        public ButtonStyle ButtonStyle
        {
            get { return _buttonExtension.ButtonStyle; }
            set { _buttonExtension.ButtonStyle = value; }
        }

        public ControlSelectable ControlSelectable { get; set; }

        [InspectorLabel("文本颜色")]
        public MeldeLor.UI.ColorBlock TextSelectableColor
        {
            // Looks up TextSelectableColor on the root on every access and caches nothing, so that
            // component must be on the button's own GameObject.
            get
            {
                return gameObject.GetComponent<TextSelectableColor>().ColorBlock;
            }
            set
            {
                gameObject.GetComponent<TextSelectableColor>().ColorBlock = value;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            Transform graphic = gameObject.transform;
            _image = graphic.GetComponent<UnityEngine.UI.Image>();
            _button = graphic.GetComponent<UnityEngine.UI.Button>();

            // The lambda reads OnClick when the click happens, so a later assignment to OnClick
            // still receives clicks, and a null OnClick is skipped.
            _button.onClick.AddListener(() =>
            {
                OnClick?.Invoke();
            });

            _buttonExtension = GetComponent<ButtonExtension>();

            // Wraps the Unity Button so that ButtonSkinSuite can apply state skins to it.
            ControlSelectable = new ControlSelectable(_button);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The text's own color is hidden in the inspector because the button exposes text
            // color through TextSelectableColor.
            TextControl.HideInspectorProperty("color");
        }

        /// <summary>
        /// Left out of JSON so listeners are not serialized, and each instance starts with its own
        /// empty event for OnAwake to forward into.
        /// </summary>
        [JsonIgnore]
        public ButtonClickedEvent OnClick { get; set; } = new ButtonClickedEvent();
    }

    [RegisterAttribute(typeof(IControlFactory), ButtonControlInfo.ControlType)]
    public class ButtonControlFactory : IControlFactory
    {
        public IControl Create()
        {
            ButtonCreator buttonCreator = new ButtonCreator();
            GameObject newObj = buttonCreator.Create();

            // Mount always returns a ButtonControl, so this cast does not produce null.
            ButtonControl buttonControl = Mount(newObj) as ButtonControl;

            return buttonControl;
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");

            // The template must have children named "Text" and "Icon". Find returns null for a
            // missing child, and the following .gameObject access then throws.
            Transform textNode = controlTemplate.transform.Find("Text");
            var textControlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText");
            if (textControlFactory == null)
                throw new NotFoundComponentException("textControlFactory");
            var textControl = textControlFactory.Mount(textNode.gameObject);

            var iconControl = MountImage(controlTemplate.transform.Find("Icon").gameObject);

            var ret = controlTemplate.AddComponentAndInitialize<ButtonControl>();

            // The background image is mounted on the root itself, so ImageControl.gameObject is
            // the same object as the button.
            var imageControl = MountImage(controlTemplate);

            ret.TextControl = (UnityText.UnityText)textControl;
            ret.Icon = (ImageControl.ImageControl)iconControl;
            ret.ImageControl = (ImageControl.ImageControl)imageControl;

            return ret;
        }

        /// <summary>
        /// Resolves the "ImageControl" factory on each call; it is used for both the Icon child and
        /// the root.
        /// </summary>
        private IControl MountImage(GameObject controlTemplate)
        {
            var imageControlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ImageControl");
            if (imageControlFactory == null)
                throw new NotFoundComponentException("controlFactory");
            return imageControlFactory.Mount(controlTemplate);
        }
    }

    [RegisterAttribute(typeof(IControlInfo), "ButtonControlInfo")]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Commonly)]
    public class ButtonControlInfo : IControlInfo
    {
        public const string ControlType = "ButtonControl";
 
        public string Type
        {
            get { return ControlType; }
        }

        public string Thumbnail
        {
            get { return "button"; }
        }

        public Texture2D ThumbnailTexture
        {
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        public string Tooltip
        {
            get { return "按钮控件"; }
        }

        public string ControlName { get { return "按钮"; } }
    }

    [RegisterAttribute(typeof(SkinSuiteBase), typeof(ButtonControl))]
    public class ButtonSkinSuite : SkinSuiteBase
    {
        public ButtonSkinDefine ButtonSkinDefine { get; set; } = new ButtonSkinDefine();

        public override string DefaultIdentifier { get; set; } = "61e3ea8e-9a22-4e1e-bd18-de6761f6359d";

        /// <summary>
        /// The target needs a ButtonControl whose ControlSelectable and ImageControl are already
        /// set. Both registered skins share this suite's DefaultIdentifier.
        /// </summary>
        protected override void OnApply(GameObject target)
        {
            ButtonControl buttonControl = target.GetComponent<ButtonControl>();

            RegisterAsSkin(buttonControl.gameObject, new SelectableSkinSuite(buttonControl.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = ButtonSkinDefine.Highlight,
                Pressed = ButtonSkinDefine.Pressed,
                Disable = ButtonSkinDefine.Disable,
            });

            // Only the Normal asset goes to the background image. Highlight, Pressed and Disable
            // go to the selectable skin above.
            RegisterAsSkin(buttonControl.ImageControl.gameObject, new ImageControl.ImageSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine =
                {
                    AssetName = ButtonSkinDefine.Normal
                }
            });
        }
    }
}
