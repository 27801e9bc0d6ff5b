/*
 * Reports every frame where the main camera is looking. Init starts per-frame updates. Each update
 * casts a ray from the screen centre along the camera's forward direction and fills the shared
 * callback info with the hit point and distance. If the ray misses, or the hit is farther than the
 * maximum distance, it uses the point at the maximum distance instead. It then invokes all added
 * listeners, whether or not anything was hit.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using System;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 相机注视事件
    /// </summary>
    [Register(Singleton = false)]
    class SRCameraGazeComponet : SRInteractiveComponent, ISRCameraGazeComponet, ISREventUpdateHandler
    {
        /// <summary>
        /// 最大注视距离
        /// </summary>
        private float _maxDistance = 10;

        /// <summary>
        /// 执行委托
        /// </summary>
        private Action<SRInteractiveData> _actrion;

        public override void Init()
        {
            // Updates start as soon as the component is initialised, with no separate enable call.
            StartUpdate(-1);
        }
        public override void process()
        {
            // The frame is skipped and no listener is called while there is no device input or
            // camera.
            if (SRInputDeviceLib.SRVLInputManager.deviceMainInput == null
                || SRInputDeviceLib.SRVLInputManager.deviceMainInput.CameraComponent == null)
            {
                return;
            }
            // Integer division: a width of 1921 gives column 960. The point is taken at depth 0.
            Vector3 mousMneter = SRInputDeviceLib.SRVLInputManager.deviceMainInput.CameraComponent.ScreenToWorldPoint(
                new Vector3(Screen.width / 2, Screen.height / 2, 0));
            RaycastHit hit;
            // No distance limit or layer mask is passed, so the range is checked after the cast.
            bool isHit = Physics.Raycast(
                mousMneter,
                SRInputDeviceLib.SRVLInputManager.deviceMainInput.CameraComponent.transform.forward,
                out hit);
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = "CameraGaze";
            if (isHit)
            {
                if (SRHelper.GeDistance(mousMneter, hit.point)
                    <= _maxDistance)
                {
                    m_cCallBackInfo.m_hitposition = hit.point;
                    m_cCallBackInfo.m_distance = hit.distance;
                    m_cCallBackInfo.m_strType = "Gazeing";
                }
                else
                {
                    m_cCallBackInfo.m_hitposition = SRVLInputManager.deviceMainInput.CameraComponent.transform.position +
                        (SRVLInputManager.deviceMainInput.CameraComponent.transform.forward.normalized * _maxDistance);
                    m_cCallBackInfo.m_distance = _maxDistance;
                    m_cCallBackInfo.m_strType = "Gazeing";
                }
            }
            else
            {
                m_cCallBackInfo.m_hitposition = SRVLInputManager.deviceMainInput.CameraComponent.transform.position +
                    (SRVLInputManager.deviceMainInput.CameraComponent.transform.forward.normalized * _maxDistance);
                m_cCallBackInfo.m_distance = _maxDistance;
                m_cCallBackInfo.m_strType = "Gazeing"; 
            }
            // Listeners are called every frame, even when nothing was hit, and all of them receive
            // the same reused info object.
            _actrion?.Invoke(m_cCallBackInfo);
        }
        public  void SetDetectionDistance(float distance)
        {
            // No validation is done; the value is used as given.
            _maxDistance = distance;
        }
        public  void AddListener(Action<SRInteractiveData> callback)
        {
            // Delegates combine, so the same callback added twice is called twice per frame.
            // Removing one that was never added has no effect.
            _actrion += callback;
        }
        public  void RemoveListener(Action<SRInteractiveData> callback)
        {
            _actrion -= callback;
        }
        public void OnUpdate()
        {
            process();
        }
    }
}
