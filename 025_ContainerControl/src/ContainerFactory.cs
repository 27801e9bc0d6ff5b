/*
 * Builds a container control by layering a ContainerControl on top of an ImageControl on the same
 * GameObject. Create makes the GameObject with ContainerCreator and passes it to Mount. Mount has
 * the factory keyed "ImageControl" mount its component first, then adds or reuses a
 * ContainerControl and stores the image in its UnityImage property.
 */
using System;
using UnityEngine;
using MeldeLor.UI;
using UICommon._3dpControl;
using Common._3dpControl;
using Autofac;
using Tomato.Exceptions;

namespace ContainerControl
{
    /// <summary>
    /// 先从父级别实现ImageControl然后当前依赖父级别
    /// 
    /// 组合控件尽量不依赖其他控件的实现细节。
    /// </summary>
    [Register(typeof(IControlFactory), "ContainerControl")]
    public class ContainerFactory : IControlFactory
    {

        public IControl Create()
        {
            ControlCreator creator = new ContainerCreator();
            var control = creator.Create();
            return Mount(control);
        }


        public IControl Mount(GameObject controlTemplate)
        {
            // A null template is rejected before any factory is resolved.
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            var imageTemplateFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ImageControl");
            if (imageTemplateFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            // The cast requires the image factory's Mount to return an ImageControl.ImageControl;
            // any other control type throws InvalidCastException.
            var img = (ImageControl.ImageControl)imageTemplateFactory.Mount(controlTemplate);

             var comp= AddContainerControlComponent(controlTemplate);
            
            comp.UnityImage = img;
            return comp;
        }

        /// <summary>
        /// Reuses an existing ContainerControl so that mounting the same template twice leaves one
        /// component; subclasses may override this.
        /// </summary>
        public virtual ContainerControl AddContainerControlComponent(GameObject controlTemplate)
        {
            ContainerControl comp;
            comp = controlTemplate.GetComponent<ContainerControl>();
            if (comp == null)
            {
                comp = controlTemplate.AddComponentAndInitialize<ContainerControl>();
            }
            return comp;
        }
    }
}
