/*
 * Groups setup values: a GameObject, a Y offset, detection bounds and a bounds offset.
 */
using Autofac;
using SRInputEventSystemLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    public class ClimbInitData
    {
        public GameObject gameObject;
        public float offsetY;
        public Bounds detectBounds;
        public Vector3 boundsOffset;
    }
}
