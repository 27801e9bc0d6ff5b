/*
 * Animates a pointer indicator. Each FixedUpdate moves the "hand" child to the mouse position and
 * spins the "circle" child, skipping either one if it wasn't found in OnCreate.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;


namespace ViewComponent
{
    /// <summary>
    /// 点击动效
    /// </summary>
    public class GestureIconView : ViewBase
    {
        private RectTransform handIcon;
        private RectTransform circleIcon;

        public override void OnCreate()
        {
            base.OnCreate();
            this.handIcon = UIUtility.FindComponent<RectTransform>("hand", this.gameObject);
            this.circleIcon = UIUtility.FindComponent<RectTransform>("circle", this.gameObject);
        }

        void FixedUpdate()
        {
            if (this.handIcon != null)
            {
                this.handIcon.anchoredPosition = Input.mousePosition;
            }

            if (this.circleIcon != null)
            {
                // Turns 5 degrees about the z axis per FixedUpdate call, so the spin speed follows
                // the fixed timestep and not the frame rate.
                this.circleIcon.transform.Rotate(Vector3.forward, 5.0f);
            }
        }
    }
}
