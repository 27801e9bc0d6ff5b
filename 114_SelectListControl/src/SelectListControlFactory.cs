/*
 * Builds select list controls. Create makes a fresh object through SelectListCreator and hands it
 * to Mount; Mount can also be called directly on an existing object. Mount adds the
 * SelectListControl first, then mounts a UnityImage on "Background" and a UnityToggle on
 * "Template" through factories resolved by key from the DI container, and finally links that
 * toggle to the control's template.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using Tomato.Exceptions;

namespace SelectListControl
{
    [RegisterAttribute(typeof(IControlFactory), "SelectListControl")]
    public class SelectListControlFactory: IControlFactory
    {
        public IControl Create()
        {
            var creator= new SelectListCreator();
            var controlTemplate=creator.Create();
            return Mount(controlTemplate);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            var control = controlTemplate.AddComponentAndInitialize<SelectListControl>();

            control.Background = MountUnityImage(controlTemplate.transform.Find("Background").gameObject);

            var toggle = MountUnityToggle(controlTemplate.transform.Find("Template").gameObject);

            // TemplateControl is created in the control's OnAwake, so adding the control above
            // must come first or this would be null.
            var template = control.TemplateControl;
            template.Is3dpControl = false;
            // The template's OnStart subscribes to this toggle's events, so it must be set before
            // the template starts.
            template.Toggle = toggle;

            return control;
        }


        private UnityImage.UnityImage MountUnityImage(GameObject controlTemplate)
        {

            // Both helpers resolve a sibling factory by its registration key and throw
            // NotFoundComponentException when the result is null.
            var controlFactory = (DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage"));
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }

            return (controlFactory.Mount(controlTemplate)) as UnityImage.UnityImage;
        }

        private UnityToggle.UnityToggle MountUnityToggle(GameObject controlTemplate)
        {

            var controlFactory = (DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityToggle"));
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }

            var control= (controlFactory.Mount(controlTemplate)) as UnityToggle.UnityToggle;
            // The template toggle's label text is given a fixed font size of 14.
            control.Label.fontSize = 14;
            return control;
        }
    }
}
