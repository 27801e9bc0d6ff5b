/*
 * Produces scroll bar controls. Create builds a GameObject through VerticalScrollBarCreator and
 * adds the VerticalScrollBar component. It then hands the object to Mount, which adds
 * VerticalScrollBarControl and returns it as the IControl. Mount can also be called on its own to
 * attach a control to an existing template.
 */
using System;
using Autofac;
using UnityEngine;
using Common._3dpControl;
using MeldeLor.UI;

namespace VerticalScrollBarControl
{
    [RegisterAttribute(typeof(IControlFactory), "VerticalScrollBarControl")]
    public class VerticalScrollBarFactory : IControlFactory
    {
        private readonly ICreator _creator;
        private readonly IResources _resources;

        public VerticalScrollBarFactory(ICreator creator, IResources resources)
        {
            _creator = creator;
            _resources = resources;
        }

        public IControl Create()
        {
            // A fresh Config is made per call, so no settings carry over between created controls.
            VerticalScrollBarCreator creator = new VerticalScrollBarCreator(_creator, _resources, new Config());
            GameObject controlTemplate = creator.Create();
            VerticalScrollBar component = controlTemplate.AddComponent<VerticalScrollBar>();

            return Mount(controlTemplate);
        }


        public IControl Mount(GameObject controlTemplate)
        {
            // Unity's overloaded equality also treats a destroyed GameObject as null here, so that
            // case throws as well.
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            return controlTemplate.AddComponent<VerticalScrollBarControl>();
        }
    }
}
