/*
 * Receives Unity collision enter, stay and exit callbacks forwarded by UnityRigidbodyHelper.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    interface ICollisionHandler
    {
        void OnCollisionEnter(Collision collision);
        void OnCollisionStay(Collision collision);
        void OnCollisionExit(Collision collision);
    }
}
