/*
 * Extension methods that find the nearest sketchpad at or above a GameObject, plus the factory
 * that creates and mounts Sketchpad controls. The factory first mounts an ImageControl on the
 * template, then adds the Sketchpad component and gives it that image as its background.
 */
using Autofac;
using System;
using Common._3dpControl;
using UICommon._3dpControl;
using ContainerControl;
using UnityEngine;
using Common.Sketchpads;
using MeldeLor.UI;
using Tomato.Exceptions;

namespace UIEditor.Sketchapd
{
    public static class SketchpadHelper
    {
        public static GameObject GetSketchpadObj(this GameObject gameObject)
        {
            // Checks the object itself first, then each parent up to the root. Returns null when
            // none has an ISketchpad control or the input is null.
            var current = gameObject;
            while (current != null)
            {
                var control = ControlUtility.GetControl<ISketchpad>(current);
                if (control != null) return current;

                if (current.transform.parent == null)
                    break;
                current = current.transform.parent.gameObject;
            }
            return null;
        }

        public static ISketchpad GetSketchpad(this GameObject gameObject)
        {
            // Same walk as GetSketchpadObj, but it returns the control instead of its GameObject.
            var current = gameObject;
            while (current != null)
            {
                var control = ControlUtility.GetControl<ISketchpad>(current);
                if (control != null) return control;

                if (current.transform.parent == null)
                    break;
                current = current.transform.parent.gameObject;
            }
            return null;
        }
    }

    [Register(typeof(IControlFactory), "Sketchpad")]
    public class SketchpadFactory : IControlFactory
    {
        public IControl Create()
        {
            // The new object is renamed and reset to position zero and scale one before mounting.
            // Mount returns the Sketchpad it added, so the cast yields that instance.
            var go = new ContainerCreator().Create();
            go.name = "Sketchpad";
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            return Mount(go) as Sketchpad;
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            // The image factory is looked up by the key "ImageControl", and a null result throws
            // NotFoundComponentException.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ImageControl");

            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            // The image must be mounted before the Sketchpad is added, because it becomes the
            // container's UnityImage, which Sketchpad.WithBackground uses.
            var _baseImage = (ImageControl.ImageControl)controlFactory.Mount(controlTemplate);

            var container = AddContainerControlComponent(controlTemplate);

            container.UnityImage = _baseImage;

            return container;
        }

        public ContainerControl.ContainerControl AddContainerControlComponent(GameObject controlTemplate)
        {
            return controlTemplate.AddComponentAndInitialize<Sketchpad>();
        }
    }
}
