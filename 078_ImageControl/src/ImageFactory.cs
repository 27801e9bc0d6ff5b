/*
 * Builds image controls. Create makes a GameObject through ImageCreator, then attaches and
 * initialises an ImageControl through Mount. It then adds a click handler whose event is the
 * control's own OnClick instance. Mount on its own attaches the control to an existing template
 * and throws on null.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using UICommon._3dpControl;
using UnityEngine;

namespace ImageControl
{
    /// <summary>
    /// default control.
    /// </summary>
    [Register(typeof(IControlFactory), "ImageControl")]
    internal class ImageFactory : IControlFactory
    {
        public IControl Create()
        {
            ImageCreator _imageCreator = new ImageCreator();
            GameObject _imageTemplate = _imageCreator.Create();
            var imageControl = (ImageControl)Mount(_imageTemplate);
            // A new image control takes left clicks: its click handler raises the control's OnClick.
            _imageTemplate.AddComponent<ImageClickHandler>().OnClick = imageControl.OnClick;
            return imageControl;
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }
            return controlTemplate.AddComponentAndInitialize<ImageControl>();
        }
    }
}
