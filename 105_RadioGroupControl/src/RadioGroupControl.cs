/*
 * Implements a container control that keeps its radio controls in one toggle group so that at most
 * one of them stays selected. Toggle changes from the children are reported as a single
 * RadioSelectChangeEvent per frame, carrying whichever child radio is currently on. A factory
 * builds the control by first mounting the template as an image control and then adding the group
 * component to it. Catalog info and a skin suite are registered under the same type key, and the
 * skin suite gives the group's image an embedded default sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common._3dpControl;
using UICommon._3dpControl;
using ContainerControl;
using RadioControl;
using Autofac;
using Tomato.Exceptions;
using UnityEngine.Events;
using Newtonsoft.Json;
using MeldeLor.UI;
using CustomToggleControl;

namespace RadioGroupControl
{
    /// <summary>
    /// Raised with the first child radio that is on, or null when none is on.
    /// </summary>
    public class RadioSelectChangeEvent : UnityEvent<RadioControl.RadioControl> { }

    [Register(typeof(IControl), "RadioGroupControl")]
    public class RadioGroupControl : ContainerControl.ContainerControl
    {
        [JsonIgnore]
        public RadioSelectChangeEvent RadioSelectChangeEvent = new RadioSelectChangeEvent();

        /// <summary>
        /// Set by the first toggle callback in a frame and cleared in LateUpdate, so several
        /// callbacks in one frame raise only one event.
        /// </summary>
        private bool _updated = false;

        /// <summary>
        /// Fetched in OnAwake; AllowSwitchOff reads and writes this component directly, so it needs
        /// OnAwake to have run.
        /// </summary>
        private MeldeLor.UI.RadioGroup _radioGroup;

        protected override void OnAwake()
        {
            base.OnAwake();
            _radioGroup = GetComponent<MeldeLor.UI.RadioGroup>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Registers every existing child that carries a RadioControl through AddChild; other
            // children are skipped.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                RadioControl.RadioControl radioControl = child.GetComponent<RadioControl.RadioControl>();

                if (radioControl != null)
                    AddChild(radioControl);
            }
        }

        public bool AllowSwitchOff
        {
            get { return _radioGroup.AllowSwitchOff; }
            set { _radioGroup.AllowSwitchOff = value; }
        }

        /// <summary>
        /// A radio is parented under this group and recorded, and the method returns true; any
        /// other control is parented under this group's parent and the method returns false.
        /// </summary>
        public override bool AddChild(IControl control)
        {
            // 参数检查
            if (control == null)
                throw new ArgumentNullException("control");

            if (control is RadioControl.RadioControl)
            {
                RadioControl.RadioControl radio = control as RadioControl.RadioControl;
                radio.UnityToggle.OnValueChanged.AddListener(OnRadioValueChangeEvent);

                // 将结点加入场景树
                _sceneManager.SetHierarchy(transform.gameObject, control.gameObject);

                OnAddRadioToGroup(control);

                return true;
            }
            else
            {
                _sceneManager.SetHierarchy(transform.parent.gameObject, control.gameObject);
                return false;
            }
        }
        public RadioControl.RadioControl ActiveRadio
        {
            get
            {
                // Children are scanned in sibling order and the first radio whose toggle is on
                // wins, so the result can be null when switching off is allowed and every radio is
                // off.
                RadioControl.RadioControl activeRadio = null;
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);
                    RadioControl.RadioControl radio = child.GetComponent<RadioControl.RadioControl>();

                    if (radio != null && radio.UnityToggle.IsOn)
                    {
                        activeRadio = radio;
                        break;
                    }
                }
                return activeRadio;
            }
        }

        private void OnAddRadioToGroup(IControl control)
        {
            // 参数检查
            if (control == null)
                throw new ArgumentNullException("control");

            if (_sceneManager == null || Child == null)
                throw new ArgumentNullException("_sceneManager OR Child");

            Toggle toggle = control.gameObject.GetComponent<Toggle>();
            if (toggle != null)
            {
                // Joining the shared ToggleGroup lets the group switch the other radios off when
                // this one is turned on.
                toggle.group = _radioGroup.ToggleGroup;

                // If another child is already on, the new toggle is switched off so that only one
                // stays selected; for example, adding an on radio B next to an on radio A leaves
                // only A on.
                if (_CheckChildToggle(toggle))
                    toggle.isOn = false;
            }

            // 将组信息加入我们容器的保存结构中
            string guid = _sceneManager.GetGuid(control.gameObject);
            ControlLayout layout = new ControlLayout();
            Child.Add(new ContainerChildInfo(guid, layout));
        }
        /// <summary>
        /// Returns true when any other child toggle is on; the added toggle is excluded because it
        /// may already be a child after SetHierarchy.
        /// </summary>
        private bool _CheckChildToggle(Toggle addToggle)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                Toggle toggle = child.GetComponent<Toggle>();
                if (toggle != null && toggle != addToggle && toggle.isOn)
                    return true;
            }
            return false;
        }
        public override void RemoveChild(IControl control)
        {
            // 参数检查
            if (control == null)
                throw new ArgumentNullException("control");

            // Removal only clears the toggle group and the stored record and does not reparent the
            // control.
            OnRemovieRadioFromGroup(control);
        }
        private void OnRemovieRadioFromGroup(IControl control)
        {
            // 参数检查
            if (control == null)
                throw new ArgumentNullException("control");

            Toggle toggle = control.gameObject.GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.group = null;
            }

            // 将组信息从我们容器的保存结构中移除
            ContainerChildInfo info = Child.Find(item => item.Guid == _sceneManager.GetGuid(control.gameObject));
            if (info != null)
                Child.Remove(info);
        }

        private void OnRadioValueChangeEvent(bool val)
        {
            if(_updated)return;
            _updated = true;
            // The passed value is ignored; the event always reports the result of the ActiveRadio
            // scan at the moment of the first callback.
            RadioSelectChangeEvent?.Invoke(ActiveRadio);
        }

        private void LateUpdate()
        {
            _updated = false;  
        }
    }

    [Register(typeof(Common._3dpControl.IControlFactory), "RadioGroupControl")]
    public class RadioGroupControlFactory : Common._3dpControl.IControlFactory
    {
        #region IControlFactory

        public IControl Create()
        {
            RadioGroupCreator creator = new MeldeLor.UI.RadioGroupCreator();
            // The creator builds the template GameObject, and Mount turns it into the control.
            return Mount(creator.Create());
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");

            // The image control factory mounts the template first, so the group reuses that image
            // control as its UnityImage.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ImageControl");
            if (controlFactory == null)
                throw new NotFoundComponentException("controlFactory");

            ImageControl.ImageControl uiImage =
                (ImageControl.ImageControl)controlFactory.Mount(controlTemplate);
            var radioGroupControl = controlTemplate.AddComponentAndInitialize<RadioGroupControl>();

            radioGroupControl.UnityImage = uiImage;

            return radioGroupControl;
        }

        #endregion
    }

    // 类工厂创建需要的信息
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Container)]
    [Register(typeof(IControlInfo), "RadioGroupControlInfo")]
    public class RadioGroupControlInfo : IControlInfo
    {
        /// <summary>
        /// Matches the key under which the control and its factory are registered.
        /// </summary>
        public const string ControlType = "RadioGroupControl";
        public string Type {get => ControlType;}
        public string Thumbnail {get => "radiogroup";}
        public Texture2D ThumbnailTexture {get => ResourceLoader.GetThumbnail(Type);}
        public string Tooltip {get => "单选框组容器";}
        public string ControlName {get => "单选框组";}
    }

    [Register(typeof(SkinSuiteBase), typeof(RadioGroupControl))]
    public class RadioGroupSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier 
        {
            get;
            set;
        } = "db9ab19e-9419-49e7-87de-eac8473db018";

        protected override void OnApply(GameObject target)
        {
            // Assumes the target carries a RadioGroupControl whose UnityImage was set by Mount.
            var radioGroup = target.GetComponent<RadioGroupControl>();

            var image = radioGroup.UnityImage;
            string @pname = "ImageSource";
            NAssetsDatabase.AssetSprite value = new NAssetsDatabase.AssetSprite
            {
                Category = NAssetsDatabase.Category.Embedded,
                PackIdentifier = DefaultIdentifier,
                Asset = ContainerSkinDefine.AssetName,
            };
            // Registers the embedded sprite, named by ContainerSkinDefine.AssetName and taken from
            // the pack given by DefaultIdentifier, as the skin value of the image's ImageSource
            // property.
            RegisterAsSkin(image, @pname, value);
        }
    }
}
