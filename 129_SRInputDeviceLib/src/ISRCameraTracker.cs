/*
 * Takes a GameObject and an ETrakerType constraint choice, plus an Update step.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
    public interface ISRCameraTracker
    {
        void SetTrakerGameObject(GameObject obj);

        void SetTrakerType(ETrakerType type);

        void Update();
    }
}
