/*
 * Mounts a thumbview template. It finds the Lbtn and Rbtn children and adds a ThumbviewControl to
 * the template. Each button is then mounted through the factory registered under the UnityButton
 * key and stored on the control. Registered under the key BannerFactory resolves.
 */
using System;
using Autofac;
using Common._3dpControl;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace BannerControl
{
    [RegisterAttribute(typeof(IControlFactory), "ThumbviewControl")]
    public class ThumbviewFactory : IControlFactory
    {
        public IControl Create()
        {
            return null;
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            // Both children must exist, or .gameObject throws NullReferenceException.
            var lbtnTemplate = controlTemplate.transform.Find("Lbtn").gameObject;
            var rbtnTemplate = controlTemplate.transform.Find("Rbtn").gameObject;
            var thumbView = controlTemplate.AddComponentAndInitialize<ThumbviewControl>();
            var lbtn = MountButton(lbtnTemplate);
            var rbtn = MountButton(rbtnTemplate);
            // These direct casts throw InvalidCastException if the mounted control is not a
            // UnityButton.
            thumbView.Lbtn = (UnityButton.UnityButton)lbtn;
            thumbView.Rbtn = (UnityButton.UnityButton)rbtn;
            return thumbView;
        }

        private IControl MountButton(GameObject controlTemplate)
        {
            // This key must match the RegisterAttribute key of the button control's factory.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityButton");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return controlFactory.Mount(controlTemplate);
        }
    }
}
