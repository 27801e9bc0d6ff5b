using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace TextControl
{
    /// <summary>
    /// Registered under TextControlInfo.ControlType, the key 026 and 137 resolve.
    /// </summary>
    [Register(typeof(IControlFactory), TextControlInfo.ControlType)]
    public class TextControlFactory : IControlFactory
    {
        public IControl Create()
        {
            // A sliced image with a "Text" child stretched over it.
            var go = new UguiImageCreator().Create();
            go.name = TextControlInfo.ControlType;
            var text = new UguiTextCreator().Create(UICreator.CreateUIObject("Text", go));
            var rect = text.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return Mount(go);
        }

        /// <summary>
        /// The template holds an Image and a child named "Text" with a Text; the parts are mounted before the
        /// TextControl so it finds them at once.
        /// </summary>
        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new ArgumentNullException(nameof(controlTemplate));

            var text = Factory("UnityText").Mount(controlTemplate.transform.Find("Text").gameObject);
            var image = Factory("UnityImage").Mount(controlTemplate);

            var control = controlTemplate.AddComponentAndInitialize<TextControl>();
            control.Image = (UnityImage.UnityImage)image;
            control.TextPart = (UnityText.UnityText)text;
            return control;
        }

        private static IControlFactory Factory(string key)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(key);
            if (factory == null)
                throw new NotFoundComponentException(key);
            return factory;
        }
    }
}
