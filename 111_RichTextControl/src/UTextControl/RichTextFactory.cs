/*
 * Registered as the singleton IControlFactory under the key "RichTextControl". Create builds a
 * template GameObject with RichTextCreator and passes it to Mount, which adds and initializes a
 * RichTextControl on that template.
 */
namespace UTextControl
{
    using Autofac;
    using Common;
    using Common._3dpControl;
    using System;
    using UICommon._3dpControl;
    using UnityEngine;

    [RegisterAttribute(typeof(IControlFactory), "RichTextControl", Singleton = true)]
    internal class RichTextFactory : IControlFactory
    {
        public IControl Create()
        {
            MeldeLor.UI.RichTextCreator richTextCreator = new MeldeLor.UI.RichTextCreator();
            var controlTemplate = richTextCreator.Create();
            return Mount(controlTemplate);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            // A null template throws ArgumentNullException at once.
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");
            RichTextControl.RichTextControl control = controlTemplate.AddComponentAndInitialize<RichTextControl.RichTextControl>();

            return control;
        }
    }
}
