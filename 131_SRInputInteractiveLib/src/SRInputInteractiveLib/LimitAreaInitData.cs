/*
 * Plain data holder for setting up a limit area around a game object.
 */
using UnityEngine;

namespace SRInputInteractiveLib
{
    public class LimitAreaInitData
    {
        public GameObject gameObject = null;
        public PlaneType planeType;
        public Bounds detectBounds;
        public Vector3 boundsOffset;
    }
}
