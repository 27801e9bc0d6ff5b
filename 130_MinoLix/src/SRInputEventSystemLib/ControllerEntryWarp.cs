/*
 * Forwards trigger contacts from a controller's transform to the input modules registered under
 * InputModuleType.VRCollider. Each contact is passed on with this transform and the pad index.
 * Start gives the object a small trigger SphereCollider if it has none. It also adds a
 * gravity-free Rigidbody when SREventFacade.useRigibody is set and none exists. OnDestroy removes
 * both components.
 */
using MinoLix.InputModule;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputEventSystemLib
{
    public class ControllerEntryWarp : MonoBehaviour
    {
        SRVLStandaloneInputModule inputmodule;
        int controllerIndex;
        private void Start()
        {
            // Start has to run before any trigger callback because both handlers dereference
            // inputmodule. This explicit cast throws if the current module is of another type.
            inputmodule = (SRVLStandaloneInputModule)EventSystem.current.currentInputModule;

            controllerIndex = SRVLInputManager.GetPadIndex(this.transform);

            if (GetComponent<SphereCollider>() == null)
            {
                var col = this.gameObject.AddComponent<SphereCollider>();
                col.radius = 0.05f;
                col.center = new Vector3(0, -0.03f, -0.01f);
                col.isTrigger = true;
            }

            // Unity sends trigger messages only when one of the two colliders has a Rigidbody.
            // Without this one, contacts depend on the other object having a Rigidbody.
            if (GetComponent<Rigidbody>() == null && SREventFacade.useRigibody)
            {
                var rig = this.gameObject.AddComponent<Rigidbody>();
                rig.useGravity = false;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            foreach (var item in inputmodule.InputModuleList)
            {
                if (item.Key == InputModuleType.VRCollider)
                {
                    item.Value.OnTriggerEnter(other, this.transform, controllerIndex);
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            foreach (var item in inputmodule.InputModuleList)
            {
                if (item.Key == InputModuleType.VRCollider)
                {
                    item.Value.OnTriggerExit(other, this.transform, controllerIndex);
                }
            }
        }

        private void OnDestroy()
        {
            // This removes any collider and rigidbody on the object, whether Start added them or
            // they were already there.
            if (GetComponent<SphereCollider>())
            {
                Destroy(GetComponent<SphereCollider>());
            }

            if (GetComponent<Rigidbody>())
            {
                Destroy(GetComponent<Rigidbody>());
            }
        }
    }
}
