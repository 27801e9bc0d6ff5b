/*
 * Camera control for the "VRRay" key. It keeps every setting on an SRPerformanceCameraControlAgent
 * and applies them each frame. SetAgent must come first, because every other member reads Agent.
 * The SetControlObject overloads bind the camera: a GameObject goes through the shared device
 * input, and an IMinoLixMainInput is used directly. Each Update applies the pitch limit, then
 * follow rotation, then follow position, and last the position axis lock to the agent's camera.
 * Reset restores the default settings, and Destroy tears down the bound camera.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using SRTransitionsLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    [Register(typeof(ISRCameraControlManipulate), "VRRay")]
    internal class SRVRCameraControlManipulatet : ISRCameraControlManipulate
        , ISREventUpdateHandler
        , ISREventFixedUpdateHandler
        , ISREventLateUpdateHandler
    {

        public SRInputPerformanceLib.SRPerformanceCameraControlAgent Agent;

        public void SetAgent(SRInputPerformanceLib.ISRPerformance agent)
        {
            // The 'as' cast gives null for any other agent type, and later calls then fail on
            // Agent.
            this.Agent = agent as SRInputPerformanceLib.SRPerformanceCameraControlAgent;
        }
        public void Init()
        {
            // Starts the agent's updates, then marks it initialised and reports to the agent's
            // stored callback.
            Agent.StartUpdate(-1);
            this.Init(Agent.initFinishCallback);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="callback">完成的回调</param>
        /// <returns></returns>

        public bool Init(Action<bool> callback = null)
        {
            // Always succeeds, so the callback, if any, receives true.
            Agent.isInitFinish = true;

            if (callback != null)
            {
                callback(Agent.isInitFinish);
            }
            return true;
        }
        /// <summary>
        /// 设置相机理论位置
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns></returns>
        public bool SetCameraTheoryPosition(Vector3 pos)
        {
          
            // Returns false when no camera is bound yet.
            if (Agent.srCamera != null)
            {
                Agent.srCamera.SetRootPosition(pos, true);
            }
            else
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 设置控制的相机的引用
        /// </summary>
        /// <param name="cameraObject"></param>
        /// <returns></returns>
        public bool SetControlObject(GameObject cameraObject, Action<bool> callback = null, bool isDestroyPrev = false)
        {
            if (cameraObject == null)
            {
                if (callback != null)
                {
                    callback(false);
                }
                return false;
            }

            if (cameraObject == null)
            {
                return false;
            }

            // The previous camera is destroyed only when requested and when it holds a different
            // object; with no previous camera, the null-conditional skips it.
            if (isDestroyPrev && Agent.srCamera?.CameraGameObject != cameraObject)
            {
                // The previous device camera is destroyed only on request, and not when the
                // passed object is its own.
                Agent.srCamera?.Destroy(true);


            }
            // The object is handed to the shared device input, which the agent then controls.
            if (!SRVLInputManager.deviceMainInput.SetCamera(cameraObject))
            {
                if (callback != null)
                {
                    callback(false);
                }
                return false;
            }
            // The agent then controls the shared device input itself, so both refer to one object.
            Agent.srCamera = SRVLInputManager.deviceMainInput;

            if (callback != null)
            {
                callback(true);
            }
            return true;
        }
        /// <summary>
        /// srinput的相机使用这个接口进行绑定，所有的接口以srinput的为主
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="callback"></param>
        /// <param name="isDestroyPrev"></param>
        /// <returns></returns>
        public bool SetControlObject(SRInputDeviceLib.IMinoLixMainInput camera, Action<bool> callback = null, bool isDestroyPrev = false)
        {
            if (camera == null)
            {
                if (callback != null)
                {
                    callback(false);
                }
                return false;
            }
            // Compares references, so passing the camera that is already bound never destroys it.
            if (isDestroyPrev && Agent.srCamera != camera)
            {
                Agent.srCamera?.Destroy(true);
            }
            Agent.srCamera = camera;
            if (callback != null)
            {
                callback(true);
            }
            return true;

        }
        /// <summary>
        /// 设置跟随目标位置（unity原生物体）
        /// </summary>
        /// <param name="roleObject"></param>
        /// <returns></returns>
        public bool SetFollowTarget(GameObject roleObject)
        {
            if (roleObject == null)  {
                return false;
            }
            // The two follow sources exclude each other: setting one clears the other, because the
            // follow methods act only when exactly one is set.
            Agent.followTarget = roleObject;
            Agent.srRpg = null;
            return true;
        }

        public bool SetFollowTarget(ISRRpgRole role)
        {
            if (role == null)
            {
                return false;
            }
            Agent.srRpg = role;
            Agent.followTarget = null;
            return true;
        }

        public bool SetHHMoveAxis(params string[] axesName)
        {
            // Copies into a new array, so later changes to the caller's array have no effect. A
            // call with no arguments stores an empty array, and an explicit null array fails in
            // the foreach.
            List<string> listHHMoveAxes = new List<string>();
            foreach (string name in axesName)
            {
                listHHMoveAxes.Add(name);
            }
            Agent.hhMoveAxes = listHHMoveAxes.ToArray();
            return true;
        }


        public bool SetHVMoveAxis(params string[] axesName)
        {
            // Same copy and empty-input rules as SetHHMoveAxis.
            List<string> listHVMoveAxes = new List<string>();
            foreach (string name in axesName)
            {
                listHVMoveAxes.Add(name);
            }

            Agent.hvMoveAxes = listHVMoveAxes.ToArray();
            return true;
        }

        public bool SetVMoveAxis(params string[] axesName)
        {
            // Same copy and empty-input rules as SetHHMoveAxis.
            List<string> listVMoveAxes = new List<string>();
            foreach (string name in axesName)
            {
                listVMoveAxes.Add(name);
            }

            Agent.vMoveAxes = listVMoveAxes.ToArray();
            return true;
        }

        public bool SetHRotateAxis(params string[] axesName)
        {
            // Same copy and empty-input rules as SetHHMoveAxis.
            List<string> listHRotateAxes = new List<string>();
            foreach (string name in axesName)
            {
                listHRotateAxes.Add(name);
            }

            Agent.hRotateAxes = listHRotateAxes.ToArray();
            return true;
        }

        public bool SetVRotateAxis(params string[] axesName)
        {
            // Same copy and empty-input rules as SetHHMoveAxis.
            List<string> listVRotateAxes = new List<string>();
            foreach (string name in axesName)
            {
                listVRotateAxes.Add(name);
            }

            Agent.vRotateAxes = listVRotateAxes.ToArray();
            return true;
        }

        public bool SetZoomAxis(params string[] axesName)
        {
            // Same copy and empty-input rules as SetHHMoveAxis.
            List<string> listZoomAxes = new List<string>();
            foreach (string name in axesName)
            {
                listZoomAxes.Add(name);
            }

            Agent.zoomAxes = listZoomAxes.ToArray();
            return true;
        }

        public void OnUpdate()
        {
            //处理防止过度旋转
            if (Agent.enableRotate && Agent.enableLimitView) {
                // The pitch limit runs only when rotation and the view limit are both on.
                CamereRotationlimit();
            }

            if (Agent.enableFollowRotation)
            {
                TODOFollowRotation();
            }

            if (Agent.enableFollowPosition)
            {
                // The axis lock runs last, after following, so it corrects positions set by the
                // follow steps in this frame.
                TODOFollowPosition();
            }
            //处理之前先锁轴
            LockCameraAxis();
        }

        public void OnFixedUpdate()
        {
        }

        public void OnLateUpdate()
        {
        }

        public bool Reset()
        {

            // Drops the camera reference without destroying it and leaves isInitFinish unchanged.
            // Movement, rotation, following and locking all go back to off, and the default axis
            // names are restored.
            Agent.srCamera = null;
            Agent.enableMove = false;
            Agent.enableRotate = false;
            Agent.followTarget = null;
            Agent.srRpg = null;
            Agent.enableFollowPosition = false;
            Agent.enableFollowRotation = false;
            Agent.cameraPositionLockMode = SRPositionLockMode.NONE;
            Agent.initFinishCallback = null;
            Agent.enableLimitView = false;
            Agent.depression = 45.0f;
            Agent.elevation = 45.0f;
            Agent.moveSensitivity = 0.001f;
            Agent.hhMoveAxes = new string[] { "Horizontal" };
            Agent.hvMoveAxes = new string[] { "Vertical" };
            Agent.hRotateAxes = new string[] { "Mouse X" };
            Agent.vRotateAxes = new string[] { "Mouse Y" };
            Agent.zoomAxes = new string[] { "Mouse ScrollWheel" };
            Agent.hhMoveSpeed = 1.0f;
            Agent.followOffest = Vector3.zero;
            Agent.offsetDistance = 0.0f;
            Agent.moveCallback = null;
        return true;
        }
        public bool Destroy(bool isImmediate = false)
        {
            // Returns false when there is no camera. Otherwise it destroys the camera and marks
            // the agent uninitialised, so Init must run again.
            if (Agent.srCamera == null)
            {
                return false;
            }
            Agent.srCamera.Destroy(true);
            Agent.srCamera = null;
            Agent.isInitFinish = false;
            return true;
        }
        #region 私有函数处理
        private void TODOFollowPosition()
        {
            // Acts only once the camera is initialised. A role at the origin with forward (0,0,1),
            // offsetDistance -3 and followOffest.y 2 puts the root at (0,2,-3). Only the y part of
            // followOffest is used.
            if (Agent.followTarget == null && Agent.srRpg != null && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                Agent.srCamera.SetRootPosition
                    (Agent.srRpg.GetPosition(false) + (Agent.srRpg.GetForwardDir() * Agent.offsetDistance) + (Agent.srRpg.GetUpDir() * Agent.followOffest.y), false);
            }
            else if (Agent.followTarget != null && Agent.srRpg == null && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {

                Agent.srCamera.SetRootPosition(Agent.followTarget.transform.position + (Agent.followTarget.transform.forward * Agent.offsetDistance) + (Agent.followTarget.transform.up * Agent.followOffest.y), false);
            }
        }

        private void TODOFollowRotation()
        {
            // Unlike position following, rotation following does not wait for IsInitFinish.
            if (Agent.followTarget == null && Agent.srRpg != null && Agent.srCamera != null)
            {

                // 使用模型的朝向
                Agent.srCamera.SetRootRotation(Agent.srRpg.GetRotation(false), false);

            }
            else if (Agent.followTarget != null && Agent.srRpg == null && Agent.srCamera != null)
            {
                Agent.srCamera.SetRootRotation(Agent.followTarget.transform.rotation, false);
            }
        }

        private void CamereRotationlimit()
        {
            if (Agent.srCamera != null)
            {
                // vector.x is a pitch in degrees, where 0–180 tilts one way and 180–360 the other.
                Vector3 vector = Agent.srCamera.GetVector3Rotator(true);

                if (vector.x >= 0.0f && vector.x < 180.0f)
                {
                    // With depression 45 and a pitch of 60, this applies -15 to pull the pitch
                    // back to the limit; within the limit, a zero adjustment is applied.
                    if (vector.x > Agent.depression)
                    {
                        Agent.srCamera.SetRootEulerAngles(new Vector3(Agent.depression - vector.x, 0.0f, 0.0f), true);
                    }
                    else
                    {
                        Agent.srCamera.SetRootEulerAngles(Vector3.zero, true);
                    }
                }

                if (vector.x > 180.0f && vector.x < 360.0f)
                {
                    // The same limit on the other side: a pitch of 300 is below 315, so this
                    // applies 360-45-300 = 15. A pitch of exactly 180 matches neither branch and
                    // is left alone.
                    if (vector.x < 360.0f - Agent.depression)
                    {
                        Agent.srCamera.SetRootEulerAngles(new Vector3(360.0f - Agent.depression - vector.x, 0.0f, 0.0f), true);
                    }
                    else
                    {
                        Agent.srCamera.SetRootEulerAngles(Vector3.zero, true);
                    }
                }
            }
        }
        private void LockCameraAxis()
        {
            // Nothing is locked while no camera is bound.
            if (Agent.srCamera == null || Agent.srCamera.CameraGameObject == null)
            {
                return;
            }

            switch (Agent.cameraPositionLockMode)
            {
                case SRPositionLockMode.X:
                    // The parent's local position is set to the negated camera offset on each
                    // locked axis and to zero on the others. A camera at local (2,1,0) with X
                    // locked puts the parent at (-2,0,0), so the camera keeps no offset along x.
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(-Agent.srCamera.CameraGameObject.transform.localPosition.x, 0.0f, 0.0f);
                    break;

                case SRPositionLockMode.Y:
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(0.0f, -Agent.srCamera.CameraGameObject.transform.localPosition.y, 0.0f);
                    break;

                case SRPositionLockMode.Z:
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(0.0f, 0.0f, -Agent.srCamera.CameraGameObject.transform.localPosition.z);
                    break;

                case SRPositionLockMode.XY:
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(-Agent.srCamera.CameraGameObject.transform.localPosition.x, -Agent.srCamera.CameraGameObject.transform.localPosition.y, 0.0f);
                    break;

                case SRPositionLockMode.XZ:
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(-Agent.srCamera.CameraGameObject.transform.localPosition.x, 0.0f, -Agent.srCamera.CameraGameObject.transform.localPosition.z);
                    break;

                case SRPositionLockMode.YZ:
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(0.0f, -Agent.srCamera.CameraGameObject.transform.localPosition.y, -Agent.srCamera.CameraGameObject.transform.localPosition.z);
                    break;

                case SRPositionLockMode.XYZ:
                    Agent.srCamera.CameraGameObject.transform.parent.transform.localPosition = new Vector3(-Agent.srCamera.CameraGameObject.transform.localPosition.x
                                                                                                    , -Agent.srCamera.CameraGameObject.transform.localPosition.y
                                                                                                    , -Agent.srCamera.CameraGameObject.transform.localPosition.z);
                    break;
                // NONE and any other value leave the position unchanged.
                default:
                    break;
            }
        }
        #endregion
    }
}
