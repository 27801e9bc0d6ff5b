/*
 * Builds a spin control either from a newly created game object or by attaching to an existing
 * template. Create gets a game object from SpinCreator and passes it to Mount. Mount adds and
 * initializes a SpinControl component. It then hands the children named "Image" and "Text" to the
 * factories registered under the matching keys, and stores the returned controls in the control's
 * Image and Text fields.
 */
using System;
using MeldeLor.UI.Spin;
using UICommon._3dpControl;
using UnityEngine;
using Autofac;
using Tomato.Exceptions;

namespace SpinControl
{
    [RegisterAttribute(typeof(Common._3dpControl.IControlFactory), "SpinControl")]
    public class SpinControlFactory : Common._3dpControl.IControlFactory
    {
        public Common._3dpControl.IControl Create()
        {
            var creator = new SpinCreator();
            var gameObject = creator.Create();
            return Mount(gameObject) as SpinControl;
        }

        public Common._3dpControl.IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            var control = controlTemplate.AddComponentAndInitialize<SpinControl>();
            // The template must have direct children named "Image" and "Text".
            var imageGameObj = controlTemplate.transform.Find("Image").gameObject;
            var textGameObj = controlTemplate.transform.Find("Text").gameObject;
            // Hard casts throw InvalidCastException if a keyed factory returns a different control
            // type.
            control.Image = (ImageControl.ImageControl)MountImage(imageGameObj);
            control.Text = (UnityText.UnityText)MountText(textGameObj);

            return control;
        }

        public Common._3dpControl.IControl MountImage(GameObject controlTemplate)
        {
            // The factory is resolved by key on every call, so the "ImageControl" registration
            // must exist before Mount runs.
            var imageControlFactory = DependencyInjection.Container.ResolveKeyed<Common._3dpControl.IControlFactory>("ImageControl");
            if (imageControlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return imageControlFactory.Mount(controlTemplate);
        }

        public Common._3dpControl.IControl MountText(GameObject controlTemplate)
        {
            var unityTextControlFactory = DependencyInjection.Container.ResolveKeyed<Common._3dpControl.IControlFactory>("UnityText");
            if (unityTextControlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return unityTextControlFactory.Mount(controlTemplate);
        }
    }
}
