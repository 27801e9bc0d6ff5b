/*
 * Wraps a MeldeLor.UI Popover component as a registered Control. On awake it takes the Popover
 * from the same GameObject and mounts child controls onto the popover's background, arrow, context
 * text, container, icon and OK button objects. Style, arrow position, the style-changed event and
 * context text are forwarded straight to the Popover, so Popover must be set before any of them is
 * used. The mounted parts are kept in internal [JsonProperty] properties for serialization.
 */
using Common._3dpControl;
using Autofac;
using UnityImage;
using UnityButton;
using UnityEngine;
using Tomato.Exceptions;
using MeldeLor.UI;
using Newtonsoft.Json;

// 080's map of this control fills the parts saved through its non-public [JsonProperty] members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("080_JsonMap")]

namespace PopoverControl
{
    /// <summary>
    /// 气泡提示控件
    /// </summary>
   [Register(typeof(IControl), "PopoverControl")]
    public class PopoverControl : Control {
        #region [override] OnAwake
        protected override void OnAwake() {
            base.OnAwake();
            Popover = GetComponent<MeldeLor.UI.Popover>();
            // Assignment reads the Popover's child references, so Popover has to be fetched first.
            Assignment();
        }
        #endregion
        [JsonIgnore]
        public PopoverStyleChangedEvent OnPopoverStyleChanged { get => Popover.OnPopoverStyleChanged; set => Popover.OnPopoverStyleChanged = value; }
        
        public PopoverStyle PopoverStyle { get => Popover.PopoverStyle; set => Popover.PopoverStyle = value;}
        public PositionType ArrowPosition { get => Popover.ArrowPosition; set => Popover.ArrowPosition = value; }
        
        [JsonProperty]
        internal UnityImage.UnityImage Background { get; set; }
        [JsonProperty]
        internal ContainerControl Container { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage Arrow {get;set;}
        [JsonProperty]
        internal UnityText.UnityText Context { get;set; }
        [JsonProperty]
        internal UnityText.UnityText Title { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage Icon { get; set; }
        [JsonProperty]
        internal UnityButton.UnityButton OkButton { get;set;}

        #region Context
        public string ContextText { get => Popover.Context; set => Popover.Context = value; }
        #endregion
        [JsonIgnore]
        public Popover Popover {get;private set;}

        private void Assignment() {
            Background = MountControl<UnityImage.UnityImage>(Popover.BackgroundImage.gameObject);
            Arrow = MountControl<UnityImage.UnityImage>(Popover.ArrowImage.gameObject);
            Context = MountControl<UnityText.UnityText>(Popover.ContextText.gameObject);
            // The container gets a plain ContainerControl added directly instead of going through
            // a factory.
            Container = Popover.Container.gameObject.AddComponent<ContainerControl>();
            Icon = MountControl<UnityImage.UnityImage>(Popover.IconImage.gameObject);
            OkButton = MountControl<UnityButton.UnityButton>(Popover.OkButton.gameObject);
        }
        /// <summary>
        /// Resolves the factory keyed by the simple type name, for example UnityImage for
        /// UnityImage.UnityImage, and mounts onto the existing template object. A null factory
        /// throws NotFoundComponentException, and the as cast gives null if the mounted control is
        /// not a T.
        /// </summary>
        private T MountControl<T>(GameObject controlTemplate) where T : Control {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(typeof(T).Name);
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }

            return controlFactory.Mount(controlTemplate) as T;
        }
    }
}
