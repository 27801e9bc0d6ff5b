/*
 * Builds volume controls, either from scratch or by attaching to an existing GameObject hierarchy.
 * Create makes a fresh object with VolumeCreator and passes it to Mount, so both paths share the
 * same wiring. Mount expects an "Icon" child that has a "Label" child, and a "Progressbar" child.
 * It mounts these through the toggle and slider factories resolved by key from the global
 * container, passes the label to SetInternal, and then adds the VolumeControl component and
 * assigns the two sub-controls to it.
 */
using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;
using static UICommon._3dpControl.GameObjectExtension;
using IControl = Common._3dpControl.IControl;

namespace VolumeControl
{
    [Register(typeof(IControlFactory), "VolumeControl")]
    public class VolumeControlFactory: IControlFactory
    {
        private readonly MeldeLor.UI.IResources _resources;

        /// <summary>
        /// 注入构造
        /// </summary>
        public VolumeControlFactory(MeldeLor.UI.IResources resources)
        {
            // A null resources argument fails construction.
            _resources = resources ?? throw new ArgumentException(nameof(resources));
        }

        /// <inheritdoc />
        public IControl Create()
        {
            var creator = new VolumeCreator();
            var instance = creator.Create();

            return Mount(instance);
        }


        /// <inheritdoc />
        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new  ArgumentNullException(nameof(controlTemplate));

            var iconTf = controlTemplate.transform.Find("Icon");
            // The factory is resolved by the "UnityToggle" key, and a null result stops the mount
            // with NotFoundComponentException.
            var toggleFactory = DependencyInjection.Container.ResolveKeyed<global::Common._3dpControl.IControlFactory>("UnityToggle");
            if (toggleFactory == null) throw new NotFoundComponentException("toggleFactory");
            var toggle = toggleFactory.Mount(iconTf.gameObject);

            // Label is searched under the toggle's own GameObject, which is the Icon child mounted
            // above.
            var textTf = toggle.gameObject.transform.Find("Label");
            DependencyInjection.Container.Resolve<IDynamicControlSetter>().SetInternal(textTf.gameObject, true);


            var progressbarTf = controlTemplate.transform.Find("Progressbar");
            var sliderFactory = DependencyInjection.Container.ResolveKeyed<global::Common._3dpControl.IControlFactory>("UnitySlider");
            if (sliderFactory== null) throw new NotFoundComponentException("sliderFactory");
            var slider  =sliderFactory.Mount(progressbarTf.gameObject);


            // The wrapper is added only after both sub-controls are mounted, and it is assigned
            // them right away, before its OnStart reads them.
            var audio = controlTemplate.AddComponentAndInitialize<global::VolumeControl.VolumeControl>();

            // Casting through object converts the IControl results to the concrete types, and
            // throws InvalidCastException if a factory returns a different type.
            audio.Icon = (UnityToggle.UnityToggle)(object)toggle;
            audio.UnitySlider = (UnitySlider.UnitySlider)(object)slider;

            return audio;

        }
    }
}
