/*
 * Contract that every input module exposes: init and Process entry points, trigger enter, stay and
 * exit callbacks that take a collider, a transform and an int index, debug and reset switches,
 * pointer-over queries, and an InputModuleType tag.
 */
namespace MinoLix.VLEventSystems
{
    using SRInputDeviceLib;
    using UnityEngine;

    public interface ISRBaseInputModule
    {
        void init();
        void OnTriggerEnter(Collider other, Transform tran, int index);
        void OnTriggerExit(Collider other, Transform tran, int index);
        void OnTriggerStay(Collider other, Transform tran, int index);
        void Process();

        bool isActive(int handle, bool status);
        void SetDeBugMode(bool isDebug);
        bool IsPointerOverGameObject(int pointerId);
        void Reset();

        bool prerequisite { get; }
        int PointerOverLayers { get; set; }
        InputModuleType type { get; }
    }
}
