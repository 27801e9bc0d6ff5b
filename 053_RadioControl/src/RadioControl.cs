/*
 * Turns the shared custom toggle behaviour into a radio control: after the base awake logic runs,
 * it finds the radio component on this object and starts it unchecked.
 */
using Autofac;
using CustomToggleControl;
using UnityEngine;

namespace RadioControl
{
    [RegisterAttribute(typeof (Common._3dpControl.IControl), "RadioControl")]
    public class RadioControl : CustomToggleControl.CustomToggleControl
    {
        private MeldeLor.UI.Radio _radio;

        protected override void OnAwake()
        {
            base.OnAwake();
            // If this object has no radio component, GetComponent returns null and the next line
            // throws.
            _radio = transform.GetComponent<MeldeLor.UI.Radio>();
            _radio.CurrentStyleType = MeldeLor.UI.CustomToggle.Style.Unchecked;
        }
    }
}
