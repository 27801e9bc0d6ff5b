/*
 * Builds horizontal scroll bar controls for the factory registry under the key
 * "HorizontalScrollBarControl", the same string as HorizontalScrollBarInfo.ControlType. Create
 * builds a fresh object from the creator, then calls Mount, which can also attach the control to
 * an existing template.
 */
using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;
using ICreator = MeldeLor.UI.ICreator;
using IResources = MeldeLor.UI.IResources;

namespace HorizontalScrollBarControl
{
    /// <summary>
    /// 工场
    /// </summary>
    [Register(typeof(IControlFactory), "HorizontalScrollBarControl")]
    public class HorizontalScrollBarFactory : IControlFactory
    {
        public HorizontalScrollBarFactory(ICreator creator, IResources resources)
        {
            _creator = creator;
            _resources=resources;
        }

        private readonly ICreator _creator;
        private readonly IResources _resources;

        /// <summary>
        /// Each call builds a new object with a new Config and adds the HorizontalScrollBar
        /// component before Mount adds the control.
        /// </summary>
        public IControl Create()
        {
            var horizontalScrollBarCreator = new HorizontalScrollBarCreator(_creator, _resources, new Config());
            var go = horizontalScrollBarCreator.Create();
            go.AddComponent<HorizontalScrollBar>();
            return Mount(go);
        }

        /// <summary>
        /// Adds only the HorizontalScrollBarControl component, so a template used here needs any
        /// other parts it depends on already in place.
        /// </summary>
        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }
            return controlTemplate.AddComponent<HorizontalScrollBarControl>();
        }
    }
}
