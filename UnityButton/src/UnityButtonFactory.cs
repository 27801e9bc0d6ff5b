using System;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;

namespace UnityButton
{
    /// <summary>
    /// Makes a button control: a new uGUI button (UguiButtonCreator), or a given object holding an Image and a Button,
    /// whose image and "Text" child are mounted through the "UnityImage" and "UnityText" factories first.
    /// </summary>
    [Autofac.Register(typeof(IControlFactory), "UnityButton")]
    public class UnityButtonFactory : IControlFactory
    {
        public IControl Create()
        {
            return Mount(new UguiButtonCreator().Create());
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException(nameof(controlTemplate));
            }
            var image = (UnityImage.UnityImage)controlTemplate.Mount("UnityImage");
            var text = controlTemplate.transform.Find("Text");
            var textControl = text != null ? (UnityText.UnityText)text.gameObject.Mount("UnityText") : null;
            var button = controlTemplate.AddComponentAndInitialize<UnityButton>();
            button.ImageControl = image;
            button.TextControl = textControl;
            return button;
        }
    }
}
