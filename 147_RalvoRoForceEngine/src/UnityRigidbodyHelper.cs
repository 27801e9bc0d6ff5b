/*
 * Sits on a GameObject, makes sure it has a Rigidbody, and forwards Unity collision callbacks to
 * the handler given to Init. Callbacks are ignored before Init and after destruction clears the
 * handler.
 */
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    class UnityRigidbodyHelper : MonoBehaviour
    {
        public ICollisionHandler CollisionHandler;
        public Rigidbody UnityRigidbody { get; private set; }
        internal void Init(ICollisionHandler handler)
        {
            CollisionHandler = handler;
            // An existing Rigidbody is reused with its settings intact; a new one is added only
            // when none is present.
            UnityRigidbody = gameObject.GetComponent<Rigidbody>();
            if (UnityRigidbody == null)
            {
                UnityRigidbody = gameObject.AddComponent<Rigidbody>();
            }
        }

        void OnDestroy()
        {
            // Clearing the handler stops any further forwarding while the object is being torn
            // down.
            CollisionHandler = null;
        }

        void OnCollisionEnter(Collision collision)
        {
            if (CollisionHandler == null)
                return;
            CollisionHandler.OnCollisionEnter(collision);
        }
        void OnCollisionStay(Collision collision)
        {
            if (CollisionHandler != null)
                CollisionHandler.OnCollisionStay(collision);
        }

        void OnCollisionExit(Collision collision)
        {
            if (CollisionHandler == null)
                return;
            CollisionHandler.OnCollisionExit(collision);
        }
    }

}
