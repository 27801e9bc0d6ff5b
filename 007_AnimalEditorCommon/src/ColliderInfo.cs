/*
 * Pairs a Unity GameObject with a Bounds value and has no behavior.
 */
using UnityEngine;

namespace AnimalEditor.Common
{
    public class ColliderInfo
    {
        public GameObject gameObject;
        public Bounds bounds;
    }
}
