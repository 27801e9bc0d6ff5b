/*
 * Builds slider controls for the control registry under the Autofac key "SliderControl". Create
 * makes a fresh slider hierarchy and hands it to Mount. Mount can also be called directly on an
 * existing hierarchy. Mount attaches a part control to each child by its path. It adds
 * SliderControl last, so the part components that SliderControl's OnAwake looks up are already in
 * place. The text, image and input field parts come from other factories, which are resolved from
 * the shared container by key. The extended image parts have no factory and get their component
 * added directly.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using Common._3dpControl;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace SliderControl
{
    /// <summary>
    /// 这是一个用来创建Slider的工厂类
    /// 这个类基于MeldeLor2的SliderCreator，并整合了控件所拥有的附属脚本
    /// </summary>
    [Autofac.Register(typeof(IControlFactory), "SliderControl")]
    public class SliderFactory : IControlFactory
    {
        public IControl Create()
        {
            GameObject slider = new MeldeLor.UI.SliderCreator().Create();
            return Mount(slider);
        }

        public IControl Mount(GameObject slider)
        {
            // A null argument is rejected up front. A hierarchy that lacks one of the paths below
            // fails at Find(...).gameObject instead.
            if (slider == null) throw new System.ArgumentNullException(nameof(slider));

            MountImageExtend(slider.transform.Find("Background").gameObject);
            MountImageExtend(slider.transform.Find("Fill Area/Fill").gameObject);
            MountImageExtend(slider.transform.Find("Handle Slide Area/Handle").gameObject);
            MountInputField(slider.transform.Find("InputField").gameObject);
            MountImage(slider.transform.Find("Handle Slide Area/Handle/Popover").gameObject);
            MountText(slider.transform.Find("Label").gameObject);
            // Added after every part is mounted. Moving this line earlier would leave
            // SliderControl's part lookups without their components.
            var control = slider.AddComponentAndInitialize<SliderControl>();

            return control;
        }
        /// <summary>
        /// Asks the factory registered as "UnityText" to mount onto the existing Label object
        /// rather than create a new one. The next two helpers follow the same pattern with their
        /// own keys.
        /// </summary>
        private void MountText(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText");
            if (controlFactory == null) throw new NotFoundComponentException("controlFactory");

            controlFactory.Mount(controlTemplate);
        }
        private void MountImage(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            if (controlFactory == null) throw new NotFoundComponentException("controlFactory");

            controlFactory.Mount(controlTemplate);
        }
        /// <summary>
        /// The extended image is not registered as a factory, so its component is added and
        /// initialized in place.
        /// </summary>
        private void MountImageExtend(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new System.ArgumentNullException(nameof(controlTemplate));
            }

            controlTemplate.AddComponentAndInitialize<UnityImageExtend>();
        }
        private void MountInputField(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityInputField");
            if (controlFactory == null) throw new NotFoundComponentException("controlFactory");

            controlFactory.Mount(controlTemplate);
        }
    }
}
