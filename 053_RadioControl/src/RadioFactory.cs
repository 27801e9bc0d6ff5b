/*
 * Builds radio controls on Unity game objects. Create gets a fresh template from a radio creator
 * and passes it to Mount. Mount wraps three parts in their own controls: the child "Image", the
 * toggle on the root object, and the "Background/CheckmarkGary" image. It then adds the radio
 * control component and hands it those three parts. The two image wrappers come from factories
 * looked up by key in the shared container, while the toggle factory is created directly.
 */
using System;
using Autofac;
using ImageControl;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using UnityImage;
using UnityToggle;
using Common._3dpControl;
using MeldeLor.UI;

namespace RadioControl
{
    [Autofac.RegisterAttribute(typeof (IControlFactory), "RadioControl")]
    public class RadioFactory : IControlFactory
    {
        public IControl Create()
        {
            var controlCreator = new RadioCreator();
            var skinNormal = controlCreator.Create();
            return Mount(skinNormal);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            // A null template is rejected before any child lookup takes place.
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");

            // Transform.Find returns null for a missing child, so a template without a direct
            // "Image" child fails here with a NullReferenceException.
            var imageComponent = controlTemplate.transform.Find("Image").GetComponent<Image>();
            // The "as" casts give null rather than throwing when a factory returns a different
            // control type, and that null is then stored on the control.
            var imageControl = MountImage(imageComponent.gameObject) as ImageControl.ImageControl;
            var unityToggle = MountToggle(controlTemplate) as UnityToggle.UnityToggle;
            var imageCheckmarkGray =
                MountUnityImage(controlTemplate.transform.Find("Background/CheckmarkGary").gameObject) as
                    UnityImage.UnityImage;
            // The radio component is added only after its parts are mounted, so each property
            // below gets an already built part.
            var control = controlTemplate.AddComponentAndInitialize<RadioControl>();
            control.Image = imageControl;
            control.UnityToggle = unityToggle;
            control.ImageCheckmarkGray = imageCheckmarkGray;

            return control;
        }

        private IControl MountToggle(GameObject controlTemplate)
        {
            var controlFactory = new UnityToggleFactory();
            if (controlFactory == null)
                throw new NotFoundComponentException("controlFactory");
            return controlFactory.Mount(controlTemplate);
        }

        private IControl MountImage(GameObject controlTemplate)
        {
            // The image factory is looked up again by its key on every mount, not kept between
            // calls.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ImageControl");
            if (controlFactory == null)
                throw new NotFoundComponentException("controlFactory");
            return controlFactory.Mount(controlTemplate);
        }

        private IControl MountUnityImage(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            if (controlFactory == null)
                throw new NotFoundComponentException("controlFactory");
            return controlFactory.Mount(controlTemplate);
        }
    }
}
