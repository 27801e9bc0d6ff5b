/*
 * Turns Unity collision callbacks for one body into a per-contact support force and collision
 * events. The constructor registers this handler with the owner component, which then forwards the
 * callbacks. Enter and Stay recompute the support force from the body's other forces and the
 * averaged contact normal, under one id per touching GameObject. Exit removes that force and
 * forgets the id. Each callback also raises the owner's event with the other object's ForceObject,
 * which is null when the GameObject is gone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// Turns a body's contacts into forces: while it touches another object, the support force cancels the part of
    /// its other forces that pushes into the contact (along the contact normal), and the body's collision events are
    /// raised ("Enter", "Stay", "Exit") with the other registered object.
    /// </summary>
    internal class UnityCollisionAnalysis : ICollisionHandler
    {
        private readonly UnityRigidbodyComponent owner;
        private readonly UnityForceAnalysis forceAnalyzer;
        /// <summary>
        /// Maps each touching GameObject to its support force id. An entry exists from the first
        /// Enter or Stay that has contacts until the matching Exit.
        /// </summary>
        private readonly Dictionary<GameObject, string> supportIds = new Dictionary<GameObject, string>();

        public UnityCollisionAnalysis(UnityRigidbodyComponent owner, UnityForceAnalysis forceAnalyzer)
        {
            this.owner = owner;
            this.forceAnalyzer = forceAnalyzer;
            // Registering here means callbacks can reach this handler as soon as it is
            // constructed.
            owner.RegisterCollisionHandler(this);
        }

        public void OnCollisionEnter(Collision collision)
        {
            UpdateSupport(collision);
            owner.RaiseCollisionEvent(Other(collision), "Enter");
        }

        public void OnCollisionStay(Collision collision)
        {
            UpdateSupport(collision);
            owner.RaiseCollisionEvent(Other(collision), "Stay");
        }

        public void OnCollisionExit(Collision collision)
        {
            string id;
            // Removal only happens when a support was recorded. A contact that never had contact
            // points leaves no force behind.
            if (collision.gameObject != null && supportIds.TryGetValue(collision.gameObject, out id))
            {
                forceAnalyzer.RemoveForceData(id);
                supportIds.Remove(collision.gameObject);
            }
            owner.RaiseCollisionEvent(Other(collision), "Exit");
        }

        private ForceObject Other(Collision collision)
        {
            return collision.gameObject == null ? null : ForceEngineMgr.Instance.GetForceObjectByGameObject(collision.gameObject);
        }

        private void UpdateSupport(Collision collision)
        {
            if (collision.gameObject == null || collision.contacts.Length == 0) return;
            Vector3 normal = Vector3.zero;
            // Summing and normalising averages the contact directions. For example, normals
            // (0,1,0) and (1,0,0) sum to (1,1,0), which normalises to about (0.707,0.707,0).
            foreach (var contact in collision.contacts) normal += contact.normal;
            normal = normal.normalized;

            string id;
            // The id is reused across Stay frames, so every update passes the same forceId for the
            // same object.
            if (!supportIds.TryGetValue(collision.gameObject, out id))
            {
                id = Utils.CreateGuid();
                supportIds[collision.gameObject] = id;
            }
            Vector3 others = Vector3.zero;
            foreach (var f in forceAnalyzer.GetForces())
            {
                // Leaves out this contact's own previous support and every collision force, so
                // supports never feed back into their own or each other's size.
                if (f.forceId != id && f.type != ForceType.Collision) others += f.force;
            }
            // A negative dot means the other forces push along minus the normal. The support is
            // that component reversed. For example, others (0,-9.8,0) with normal (0,1,0) gives
            // push -9.8 and support (0,9.8,0). A positive push gives a zero force, but the id
            // entry stays.
            float push = Vector3.Dot(others, normal);
            var support = new ForceData
            {
                forceId = id,
                type = ForceType.Collision,
                force = push < 0 ? -push * normal : Vector3.zero,
                from = Other(collision),
            };
            forceAnalyzer.AddForceData(support);
        }
    }
}
