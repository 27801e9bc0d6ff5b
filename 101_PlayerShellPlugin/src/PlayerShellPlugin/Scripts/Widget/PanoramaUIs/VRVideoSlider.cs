/*
 * Extends VideoSlider with one pointer-down and one pointer-up callback, plus a value2 that always
 * sets the value without raising the Slider callback.
 */
using UnityEngine;

namespace PlayerShellPlugin.Scripts.Widget.PanoramaUIs
{
    public class VRVideoSlider :VideoSlider
    {
        public delegate void PointDelegate();
        public PointDelegate PointDownEvent;
        public PointDelegate PointUpEvent;
        /// <summary>
        /// Hides, rather than overrides, VideoSlider.value2: code holding a VideoSlider reference
        /// still gets the base rule that depends on ClickDown.
        /// </summary>
        public new float value2
        {
            get { return base.value; }
            set
            {
                Set(value, false);
            }
        }
        /// <summary>
        /// Each Register call replaces the previous callback.
        /// </summary>
        public void RegisterPointDownEvent(PointDelegate point)
        {
            this.PointDownEvent = point;
        }
        public void RegisterPointUpEvent(PointDelegate point)
        {
            this.PointUpEvent = point;
        }

        /// <summary>
        /// The base handler runs first, so ClickDown is already true when the callback runs.
        /// </summary>
        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (PointDownEvent != null)
            {
                PointDownEvent();
            }
        }
        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if(PointUpEvent!=null)
            {
               PointUpEvent();
            }
        }
    }
}
