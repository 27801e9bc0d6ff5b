/*
 * Raises a parameterless UnityEvent whenever this object's RectTransform changes size. The object
 * must also carry a Toggle. Listeners use it to react when an option is resized.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MeldeLor.UI
{
    [Serializable]
    [RequireComponent(typeof (UnityEngine.UI.Toggle))]
    public class OptionSizeChangeDetector :UIBehaviour
    {
        [Serializable]
        public class OptionSizeChangeEvent : UnityEvent { }
        public OptionSizeChangeEvent OnOptionSizeChange= new OptionSizeChangeEvent();

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            // Skips invocation when the field has been set to null.
            if (OnOptionSizeChange != null)
            {
                OnOptionSizeChange.Invoke();
            }

        }
    }
}
