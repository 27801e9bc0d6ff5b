/*
 * Builds input-field controls by mounting a control tree onto a GameObject: Create makes a fresh
 * GameObject and passes it to Mount. Mount puts text controls on the "Placeholder" and "Text"
 * children and an image control on the root, each through a factory resolved from the container by
 * key, then adds the UnityInputField component and hands it those three controls.
 */
using Autofac;
using Common._3dpControl;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace UnityInputField
{
    [Autofac.Register(typeof(IControlFactory), "UnityInputField")]
    public class UnityInputFieldFactory : IControlFactory
    {
        public IControl Create()
        {
            var creator = new MeldeLor.UI.UguiInputFieldCreator();
            var go = creator.Create();
            return this.Mount(go);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new System.ArgumentNullException(nameof(controlTemplate));
            }

            // Transform.Find returns null for a missing child, so a template without a
            // "Placeholder" or "Text" child fails here with a NullReferenceException.
            var placeholderGo = controlTemplate.transform.Find("Placeholder");
            var placeholder = this.MountText(placeholderGo.gameObject);

            var textGo = controlTemplate.transform.Find("Text");
            var text = this.MountText(textGo.gameObject);

            // The image control is mounted on the root, the same GameObject that then receives the
            // input field component.
            var image = this.MountImage(controlTemplate);

            // The child controls are assigned only after the component is added and initialized,
            // so its OnAwake cannot see them; each as cast leaves a field null if a factory
            // returns another control type.
            var control = controlTemplate.AddComponentAndInitialize<UnityInputField>();
            control.Image = image as UnityImage.UnityImage;
            control.Placeholder = placeholder as UnityText.UnityText;
            control.Text = text as UnityText.UnityText;
            return control;
        }

        private IControl MountText(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }
            return controlFactory.Mount(controlTemplate);
        }

        private IControl MountImage(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }
            return controlFactory.Mount(controlTemplate);
        }
    }
}
