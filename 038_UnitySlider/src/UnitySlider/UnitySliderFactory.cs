/*
 * Builds a UnitySlider either from a freshly created uGUI slider or from an existing slider
 * GameObject. Mount adds the UnitySlider component, then finds the Background, Fill and Handle
 * children by fixed hierarchy paths. It wraps each child through the image factory resolved from
 * the container.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;
using UnityImage;

namespace UnitySlider
{
    [Register(typeof(IControlFactory), nameof(UnitySlider))]
    public class UnitySliderFactory : IControlFactory
    {
        public IControl Create()
        {
            var unitySlider = new UguiSliderCreator().Create();
            return Mount(unitySlider);
        }

        public IControl Mount(GameObject slider)
        {
            if (slider == null)
                throw new ArgumentNullException(nameof(slider));

            var
                unitySlider = slider.AddComponentAndInitialize<UnitySlider>();

            // Transform.Find returns null for a missing path, so a slider lacking any of these
            // children throws here.
            var background = slider.transform.Find("Background");
            unitySlider.Background = MountImage(background.gameObject);

            var fillArea = slider.transform.Find("Fill Area/Fill");
            unitySlider.Fill = MountImage(fillArea.gameObject);

            var handleSlideArea = slider.transform.Find("Handle Slide Area/Handle");
            unitySlider.Handle = MountImage(handleSlideArea.gameObject);

            return unitySlider;
        }

        private UnityImage.UnityImage MountImage(GameObject controlTemplate)
        {
            var unityImageFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(nameof(UnityImage));
            if (unityImageFactory == null)
                throw new NotFoundComponentException("controlFactory");

            // The cast yields null if the image factory mounts some other control type.
            return unityImageFactory.Mount(controlTemplate) as UnityImage.UnityImage;
        }
    }
}
