/*
 * Builds text controls for the Autofac registry under the UnityText tag. Create asks
 * UguiTextCreator for a new GameObject and passes it to Mount. Mount attaches and initializes a
 * UnityText component on whatever object it is given.
 */
using System;
using Autofac;
using Common;
using Common.Interface;
using Common.Resources;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;

namespace UnityText
{
    [RegisterAttribute(typeof(IControlFactory), TextInfo.Tag)]
    internal class TextFactory : IControlFactory
    {
        public IControl Create()
        {
            UguiTextCreator creator = new UguiTextCreator();
            GameObject go = creator.Create();

            return Mount(go);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            // The null check runs before AddComponentAndInitialize, so a null template never
            // reaches the extension call.
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");

            UnityText control = controlTemplate.AddComponentAndInitialize<UnityText>();

            return control;
        }
    }
}
