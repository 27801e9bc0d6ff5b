/*
 * Gives raycast methods shared state: an enabled flag that starts true, a raycaster reference, an
 * event mask and a Reset that does nothing unless overridden. Subclasses supply the mode and a
 * Raycast that takes a ray, screen point, distance and result list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    internal abstract class BaseRaycastMethod : ISRRaycastMethod
    {
        protected const int kNoEventMaskSet = -1;

        public bool enabled { get; set; } = true;

        protected ISRRaycaster m_raycaster;

        public abstract SRRaycastMethodMode mode { get; }

        public abstract void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults);

        public ISRRaycaster raycaster
        {
            get { return m_raycaster; }
            set { m_raycaster = value; }
        }

        public virtual LayerMask eventMask { get; set; }

        public virtual void Reset()
        { }

        /// <summary>
        /// Set once when the object is built, so later screen size changes do not update it.
        /// </summary>
        protected readonly Vector2 ScreenCenterPoint = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

    }
}
