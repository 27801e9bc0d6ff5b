/*
 * Builds and mounts a control made of a background image, an icon, a button and a text.
 * NullStatusControl picks up the NullStatus component on its own GameObject in OnAwake and
 * forwards Style, ButtonClickEvent and default positioning to it, so those members work only after
 * OnAwake has run. NullStatusFactory either builds a fresh template through NullStatusCreator or
 * mounts onto a given one. It adds the control first, then fills each part by resolving a keyed
 * factory from the container and letting it mount that piece.
 */
namespace NullStatusControl
{
    using Autofac;
    using Common;
    using Common._3dpControl;
    using Newtonsoft.Json;
    using MeldeLor.UI;
    using UnityEngine;
    using UnityEngine.Events;
    using UICommon;
    using UICommon._3dpControl;

    [Register(typeof(IControl), "NullStatusControl")]
    public class NullStatusControl : Control
    {
        /// <summary>
        /// Kept out of JSON because it is read from the live NullStatus component rather than
        /// stored on this control.
        /// </summary>
        [JsonIgnore]
        public UnityEvent ButtonClickEvent { get { return _nullStatus.ButtonClickEvent; } }

        public ImageControl.ImageControl Background { get; set; }

        public ImageControl.ImageControl Icon { get; set; }

        public UnityButton.UnityButton Button { get; set; }

        public UnityText.UnityText Text { get; set; }

        public NullStatus.NullStatusStyle Style
        {
            get
            {
                return this._nullStatus.Style;
            }
            set
            {
                this._nullStatus.Style = value;
            }
        }

        private NullStatus _nullStatus;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Every forwarding member reads this field, so a GameObject without a NullStatus
            // component leaves them all failing with a null reference.
            this._nullStatus = this.GetComponent<NullStatus>();
        }

        public void SetStyleDefaultPosition()
        {
            this._nullStatus.SetElementDefaultPosition();
        }
    }

    [Register(typeof(IControlFactory), "NullStatusControl")]
    public class NullStatusFactory : IControlFactory
    {
        public IControl Create()
        {
            ControlCreator creator = new NullStatusCreator();
            var controlTemplate = creator.Create();

            return Mount(controlTemplate);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new System.ArgumentNullException("controlTemplate");

            var ins = controlTemplate.AddComponentAndInitialize<NullStatusControl>();

            // The background is mounted on the root template itself, while the other parts are
            // mounted on named children.
            ins.Background = (ImageControl.ImageControl)this.Mount(controlTemplate, "ImageControl");
            // Transform.Find returns null for a missing child, so the template must have Icon,
            // Button and Text children or reading gameObject throws.
            ins.Icon = (ImageControl.ImageControl)this.Mount(controlTemplate.transform.Find("Icon").gameObject, "ImageControl");
            ins.Button = (UnityButton.UnityButton)this.Mount(controlTemplate.transform.Find("Button").gameObject, "UnityButton");
            ins.Text = (UnityText.UnityText)this.Mount(controlTemplate.transform.Find("Text").gameObject, "UnityText");
            return ins;
        }

        private IControl Mount(GameObject controlTemplate, string controlName)
        {
            // The key is the control type name, for example "ImageControl", matching the name each
            // factory registers under.
            var controlFactory = Autofac.DependencyInjection.Container.ResolveKeyed<IControlFactory>(controlName);
            if (controlFactory == null)
            {
                throw new Tomato.Exceptions.NotFoundComponentException("controlFactory");
            }

            return controlFactory.Mount(controlTemplate);
        }

    }
}
