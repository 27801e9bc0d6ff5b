/*
 * Copies the pose of a chosen target object onto the main input's camera object on each Update,
 * according to the follow mode: position only by default, rotation only, both, or nothing. The
 * camera is looked up through SRVLInputManager on every access rather than stored, so a swapped
 * camera is picked up on the next frame.
 */
using SRInputDeviceLib;
using UnityEngine;
using Autofac;

namespace MinoLixCYNETECLib
{
    [Register(typeof(ISRCameraTracker), "MinoLixCYNETECInput")]
    class SRNoloCameraTraker : ISRCameraTracker
    {
        ETrakerType _trakerType = ETrakerType.FOLLOWPOS;
        GameObject _trakeredObj = null;

        public IMinoLixMainInput mainInpt
        {
            get
            {
                return SRVLInputManager.deviceMainInput;
            }
        }

        public void SetTrakerGameObject(GameObject obj)
        {
            _trakeredObj = obj;
        }

        public void SetTrakerType(ETrakerType type)
        {
            _trakerType = type;
        }

        public void Update()
        {
            // Returns early unless the main input, its camera object and a target all exist and
            // the mode is not NOTHING; any mode outside the three follow values also changes
            // nothing.
            if (mainInpt == null || mainInpt.CameraGameObject == null || _trakeredObj == null || _trakerType == ETrakerType.NOTHING)
                return;

            if (_trakerType == ETrakerType.FOLLOWPOS)
            {
                mainInpt.CameraGameObject.transform.position = _trakeredObj.transform.position;
            }
            else if (_trakerType == ETrakerType.FOLLOWROTATION)
            {
                mainInpt.CameraGameObject.transform.rotation = _trakeredObj.transform.rotation;
            }
            else if (_trakerType == ETrakerType.FOLLOWPOSROT)
            {
                mainInpt.CameraGameObject.transform.position = _trakeredObj.transform.position;
                mainInpt.CameraGameObject.transform.rotation = _trakeredObj.transform.rotation;
            }
        }
    }
}
