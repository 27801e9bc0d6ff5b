/*
 * Carries one ray hit: the event object, its collider and distance.
 */
using SRInputEventSystemLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    public class RaycastHitObject
    {
        public ISREventObject hittedObject;
        public Collider hitCollider;
        public float raycastDistance = 0;
    }
}
