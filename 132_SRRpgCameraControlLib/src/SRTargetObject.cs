/*
 * Wraps a GameObject so camera code can read and set its transform through one interface while the
 * target may be absent. Every member goes through the transform getter, which yields null before
 * SetTarget gets an object or after that object is destroyed. Then the getters return neutral
 * values (origin, identity, unit scale, world axes) and the setters do nothing.
 */
using Autofac;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// A scene object as the camera actions follow and orbit it (ISRTargetObject): its transform's place, turn and
    /// scale, and its own forward, right and up. Set the object with SetTarget.
    /// </summary>
    [Register(typeof(ISRTargetObject))]
    public class SRTargetObject : ISRTargetObject
    {
        private GameObject _target;

        /// <summary>
        /// Passing null clears the target.
        /// </summary>
        public void SetTarget(GameObject target)
        {
            _target = target;
        }

        /// <summary>
        /// Unity's null check also treats a destroyed object as missing here.
        /// </summary>
        public Transform transform { get { return _target != null ? _target.transform : null; } }
        public GameObject gameObject { get { return _target; } }

        public Vector3 position { get { return transform != null ? transform.position : Vector3.zero; } set { if (transform != null) transform.position = value; } }
        public Vector3 eulerAngles { get { return transform != null ? transform.eulerAngles : Vector3.zero; } set { if (transform != null) transform.eulerAngles = value; } }
        public Quaternion rotation { get { return transform != null ? transform.rotation : Quaternion.identity; } set { if (transform != null) transform.rotation = value; } }
        public Vector3 localEulerAngles { get { return transform != null ? transform.localEulerAngles : Vector3.zero; } set { if (transform != null) transform.localEulerAngles = value; } }
        public Vector3 localPosition { get { return transform != null ? transform.localPosition : Vector3.zero; } set { if (transform != null) transform.localPosition = value; } }
        public Quaternion localRotation { get { return transform != null ? transform.localRotation : Quaternion.identity; } set { if (transform != null) transform.localRotation = value; } }
        /// <summary>
        /// Falls back to Vector3.one, not zero, so a missing target reads as unscaled.
        /// </summary>
        public Vector3 localScale { get { return transform != null ? transform.localScale : Vector3.one; } set { if (transform != null) transform.localScale = value; } }

        /// <summary>
        /// Without a target, the world axes stand in, so direction maths still gets unit vectors.
        /// </summary>
        public Vector3 GetForwardDir() { return transform != null ? transform.forward : Vector3.forward; }
        public Vector3 GetRightDir() { return transform != null ? transform.right : Vector3.right; }
        public Vector3 GetUpDir() { return transform != null ? transform.up : Vector3.up; }
    }
}
