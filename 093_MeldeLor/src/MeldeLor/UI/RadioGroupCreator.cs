/*
 * Builds a radio group on a 200 by 200 image from ImageCreator, then makes that image sliced and
 * adds ToggleGroup and RadioGroup to it.
 */
using System;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class RadioGroupCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var imageCreator = new ImageCreator();
            var go = imageCreator.Create();

            var rectTransform = go.GetComponent<RectTransform>();
            go.name = "RadioGroup";
            if (rectTransform != null)
            {
                rectTransform.sizeDelta = Vector2.one * 200;
            }

            return Create(go);
        }

        public override GameObject Create(GameObject target)
        {
            if (target == null)
            {
                Debug.LogError("TARGETISNULL");
                throw new ArgumentException("target");
            }

            var imageCompont = target.GetComponent<Image>();
                imageCompont.type = Image.Type.Sliced;
            // ToggleGroup is added first because adding RadioGroup to an active object runs its
            // Awake at once, and Awake reads the ToggleGroup.
            target.AddComponent<ToggleGroup>();
            target.AddComponent<RadioGroup>();
            return target;
        }
    }
}
