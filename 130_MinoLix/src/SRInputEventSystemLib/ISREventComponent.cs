/*
 * Component contract with lifecycle calls Init, process and Destroy. StartUpdate, with an index
 * defaulting to -1, and StopUpdate control updating. Settable links point to a GameObject and an
 * ISREventObject, alongside path and string parameters.
 */
namespace SRInputEventSystemLib
{
    using UnityEngine;

    public interface ISREventComponent
    {
        void Destroy();
        void Init();
        void process();
        void StartUpdate(int index = -1);
        void StopUpdate();

        UnityEngine.GameObject gameobject { get; set; }

        ISREventObject eventobject { get; set; }

        bool IgnoreGlobalEvent { get; set; }

        string objPath { get; set; }

        string strParam { get; set; }
    }
}
