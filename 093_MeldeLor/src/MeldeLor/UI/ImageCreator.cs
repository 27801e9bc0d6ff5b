/*
 * Builds or completes an image element: the parameterless Create makes a root named Image at
 * UIConfig.ImageElementSize and passes it to Create(target), which adds Image and ImageExtend only
 * when each is missing, so repeated calls leave one of each and return the same object.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ImageCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Image", UIConfig.ImageElementSize);
            Create(root);

            return root;
        }

        public override GameObject Create(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("参数不可为空");
            }

            var image = target.GetComponent<Image>();
            if (image == null)
            {
                target.AddComponent<Image>();
            }

            var imageE = target.GetComponent<ImageExtend>();
            if (imageE == null)
            {
                target.AddComponent<ImageExtend>();
            }

            return target;
        }
    }
}
