/*
 * Turns axis input into camera movement, zoom and rotation for a single main camera; the Register
 * attribute ties it to ISRCameraControlManipulate under the key "Mouse". It keeps no settings of
 * its own: the controlled camera, follow targets, speeds, limits and axis names all live on the
 * SRPerformanceCameraControlAgent given to SetAgent, which must come before any other call.
 * SetControlObject binds the camera and SetFollowTarget binds a role or GameObject. The Set...Axis
 * methods choose input axis names, and each OnLateUpdate applies follow position, follow rotation,
 * move, zoom and rotate in that order. The "Self" variants drive the camera GameObject's transform
 * directly, while the others go through the camera's root, slider and rotator.
 */
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// A plain bag of camera-control settings on top of SRPerformanceMigrateDataBase; nothing in
    /// this class reads or writes it.
    /// </summary>
    class SRCamerControlMigrateData : SRPerformanceMigrateDataBase
    {
        public IMinoLixMainInput SrCamera;
        public GameObject FollowTarget;
        public ISRRpgRole SrRpg;
        public bool EnableMove;
        public bool EnableRoate;
        public bool EnableZoom;
        public bool EnableTerrainConstraint;
        public bool EnableLimitView;
        public bool FollowPosition;
        public bool FollowRotation;
        public float RotateSpeed;
        public float MoveSpeed;
        public float ZoomSpeed;
        public float MoveSensitivity;
        public float Depression;
        /// <summary>
        /// Starts at -90, the same elevation Reset puts on the agent; every other field starts at
        /// its type default.
        /// </summary>
        public float Elevation = -90;
        public string[] HMoveAxes;
        public string[] VMoveAxes;
        public string[] HRotateAxes;
        public string[] VRotateAxes;
        public string[] ZoomAxes;
        public Action<bool> InitFinishCallback;
        public GameObject AimZoomObject;
        public float ZoomRub;
        public float FllowSensitive;
        public Vector3 FollowOffest;
        public float MinZoomDistance;
        public float MaxZoomDistance;
        public float OffsetDistance;
        public float ResponseHeight;
        public int ResponChainID;
        public Action<string, ISRCameraControl> MoveCallback;
        public SRPositionLockMode CameraPositionLockMode;
    }

    [Register(typeof(ISRCameraControlManipulate), "Mouse")]
    class SRMouseCameraControlManipulate : ISRCameraControlManipulate, ISREventUpdateHandler, ISREventFixedUpdateHandler, ISREventLateUpdateHandler
    {

        /// <summary>
        /// Cached on first access from SREventFacade.axisManager. The `as` cast leaves it null if
        /// the facade holds another type, and then every GetAxis call in the update methods throws.
        /// </summary>
        private SRAxisManager axisManager;
        private SRAxisManager AxisManager
        {
            get
            {
                if (axisManager == null)
                {
                    axisManager = SREventFacade.axisManager as SRAxisManager;
                }
                return axisManager;
            }
        }

        /// <summary>
        /// Holds all state this manipulator works on. It is null until SetAgent runs, and an agent
        /// of another type also leaves it null, because of the `as` cast.
        /// </summary>
        public SRPerformanceCameraControlAgent Agent;

        #region 实现接口———————————————————————————————————————————————————————————————

        public void SetAgent(ISRPerformance agent)
        {
            this.Agent = agent as SRPerformanceCameraControlAgent;
        }

        #region 初始化
        /// <summary>
        /// Marks initialization done through the overload, using the callback stored on the agent,
        /// and only then starts the agent's updates.
        /// </summary>
        public void Init()
        {
            this.Init(Agent.initFinishCallback);
            Agent.StartUpdate(0);
        }

        /// <summary>
        /// 初始化，异步回调
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool Init(Action<bool> callback = null)
        {
            // Initialization finishes synchronously: the flag is set before the callback runs, so
            // the callback always receives true and the method always returns true.
            Agent.isInitFinish = true;
            if (callback != null)
            {
                callback.Invoke(Agent.isInitFinish);
            }
            return Agent.isInitFinish;
        }
        #endregion


        /// <summary>
        /// 设置主摄像操作对象
        /// </summary>
        /// <param name="cameraObject"></param>
        /// <param name="callback">异步回调</param>
        /// <returns></returns>
        public bool SetControlObject(GameObject cameraObject, Action<bool> callback = null, bool isDestroyPrev = false)
        {
            // A null object fails at once and reports false to the callback, without touching the
            // current camera.
            if (cameraObject == null)
            {
                if (callback != null)
                {
                    callback.Invoke(false);
                }
                return false;
            }

            // The previous camera is destroyed only when it wraps a different GameObject. If there
            // is no previous camera, the null-conditional calls make this a no-op.
            if (isDestroyPrev && Agent.SRCamera?.CameraGameObject != cameraObject)
            {
                Agent.SRCamera?.Destroy(true);
            }

            cameraObject.Reset();

            // The object is handed to the shared SRVLInputManager.deviceMainInput, and that shared
            // input, not a new wrapper, becomes the agent's camera. If SetCamera refuses, the
            // agent keeps whatever camera it had.
            if (SRVLInputManager.deviceMainInput.SetCamera(cameraObject, null, true))
            {
                Agent.srCamera = SRVLInputManager.deviceMainInput;
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(false);
                }
                return false;
            }

            // Clears leftover zoom inertia so a coasting zoom from the old camera does not carry
            // onto the new one.
            Agent.curZoomSpeed = 0;

            // The callback runs before responChainID is updated, so code inside it still sees the
            // previous chain id.
            if (callback != null)
            {
                callback.Invoke(true);
            }
            Agent.responChainID = SREventFacade.responChainManager.GetResponChainByGameObejct(cameraObject);

            return true;
        }

        /// <summary>
        /// 设置主摄像操作对象
        /// </summary>
        /// <param name="camera">摄像设备</param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool SetControlObject(IMinoLixMainInput camera, Action<bool> callback = null, bool isDestroyPrev = false)
        {
            // Same contract as the GameObject overload, but it takes an existing camera wrapper
            // instead of binding the shared device input.
            if (camera == null)
            {
                if (callback != null)
                {
                    callback.Invoke(false);
                }
                return false;
            }

            if (isDestroyPrev && Agent.srCamera != camera)
            {
                Agent.srCamera?.Destroy(true);
            }

            // Rebinding the camera that is already current keeps its transform and zoom state. It
            // succeeds as long as the GameObject still exists, and the callback is not invoked on
            // this path.
            if (Agent.srCamera == camera)
            {

                if (camera.CameraGameObject == null)
                {
                    if (callback != null)
                    {
                        callback.Invoke(false);
                    }
                    return false;
                }

            }
            else
            {
                // The world position is read before the local reset so that it can be moved onto
                // the root. The camera then stays where it was, while its local offset and angles
                // start from zero.
                var pos = camera.CameraGameObject.transform.position;

                camera.CameraGameObject.Reset();//重置坐标，为了保证仰角和深度

                camera.SetRootPosition(pos);//原方案，寄托于Root节点

                Agent.srCamera = camera;
                Agent.curZoomSpeed = 0;
                if (callback != null)
                {
                    callback.Invoke(true);
                }
                // The response chain is looked up from the camera's GameObject and stored for
                // later event routing.
                Agent.responChainID = SREventFacade.responChainManager.GetResponChainByGameObejct(camera.CameraGameObject);
            }

            return true;
        }

        /// <summary>
        /// 设置跟随目标
        /// </summary>
        /// <param name="roleObject"></param>
        /// <returns></returns>
        public bool SetFollowTarget(GameObject roleObject)
        {
            // The two follow targets are kept mutually exclusive. Both follow methods act only
            // when exactly one of followTarget and srRpg is set, so setting one clears the other.
            if (roleObject == null)
            {
                return false;
            }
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

        /// <summary>
        /// Writes the camera's slider directly. CameraZoom later changes only the z component of
        /// this slider, so a value set here is where zooming continues from.
        /// </summary>
        public bool SetCameraTheoryPosition(Vector3 pos)
        {
            if (Agent.srCamera != null)
            {
                Agent.srCamera.SetSlider(pos);
            }
            else
            {
                return false;
            }
            return true;
        }

        #region 设置轴
        /// <summary>
        /// Copies the names into a fresh array, so later changes to the caller's array do not reach
        /// the agent. Calling with no names stores an empty array, which makes that input always
        /// read 0. Passing a null array explicitly throws in the foreach.
        /// </summary>
        public bool SetHHMoveAxis(params string[] axesName)
        {
            List<string> lst = new List<string>();
            foreach (var item in axesName)
            {
                lst.Add(item);
            }
            Agent.hhMoveAxes = lst.ToArray();
            return true;
        }
        /// <summary>
        /// Sets the axes for forward/backward movement: CameraMove and CameraSelfMove scale the
        /// forward direction by this value and hvMoveSpeed.
        /// </summary>
        public bool SetHVMoveAxis(params string[] axesName)
        {
            List<string> lst = new List<string>();
            foreach (var item in axesName)
            {
                lst.Add(item);
            }
            Agent.hvMoveAxes = lst.ToArray();
            return true;
        }
        /// <summary>
        /// Sets the axes for height movement, applied along world up (or local up in the self
        /// world-space branch) and scaled by vMoveSpeed.
        /// </summary>
        public bool SetVMoveAxis(params string[] axesName)
        {
            List<string> lst = new List<string>();
            foreach (var item in axesName)
            {
                lst.Add(item);
            }
            Agent.vMoveAxes = lst.ToArray();
            return true;
        }
        /// <summary>
        /// Sets the axes for yaw input, which adds to the y angle and is scaled by hRotateSpeed.
        /// </summary>
        public bool SetHRotateAxis(params string[] axesName)
        {
            List<string> lst = new List<string>();
            foreach (var item in axesName)
            {
                lst.Add(item);
            }
            Agent.hRotateAxes = lst.ToArray();
            return true;
        }
        /// <summary>
        /// Sets the axes for pitch input, which goes through the elevation/depression limit and is
        /// scaled by vRotateSpeed.
        /// </summary>
        public bool SetVRotateAxis(params string[] axesName)
        {
            List<string> lst = new List<string>();
            foreach (var item in axesName)
            {
                lst.Add(item);
            }
            Agent.vRotateAxes = lst.ToArray();
            return true;
        }
        public bool SetZoomAxis(params string[] axesName)
        {
            List<string> lst = new List<string>();
            foreach (var item in axesName)
            {
                lst.Add(item);
            }
            Agent.zoomAxes = lst.ToArray();
            return true;
        }
        #endregion

        #region 更新

        /// <summary>
        /// Follow runs first, so in a frame where both are on, manual move and rotate are added on
        /// top of the followed pose. The next frame's follow then overwrites the root position
        /// again. enableSelfControl switches every step to the transform-based variants.
        /// </summary>
        public void OnLateUpdate()
        {
            if (Agent.enableFollowPosition)
            {
                TODOFollowPostion();
            }
            if (Agent.enableFollowRotation)
            {
                TODOFollowRotation();
            }
            if (Agent.enableMove)
            {
                if (Agent.enableSelfControl)
                {
                    CameraSelfMove(Agent.enableWorldSpaceMove);
                }
                else
                {
                    CameraMove(Agent.enableWorldSpaceMove);
                }
            }
            if (Agent.enableZoom)
            {
                if (Agent.enableSelfControl)
                {
                    CameraSelfZoom();
                }
                else
                {
                    CameraZoom();
                }
            }
            if (Agent.enableRotate)
            {
                if (Agent.enableSelfControl)
                {
                    CameraSelfRotate(Agent.enableLimitView);
                }
                else
                {
                    CameraRotate(Agent.enableLimitView);
                }
            }
        }

        /// <summary>
        /// Left empty: all camera work happens in OnLateUpdate.
        /// </summary>
        public void OnUpdate()
        {

        }

        public void OnFixedUpdate()
        {

        }



        #region 重置
        /// <summary>
        /// Restores defaults but does not destroy the bound camera: it only drops the reference,
        /// unlike Destroy. vRotateSpeed, hvMoveSpeed, vMoveSpeed, enableSelfControl,
        /// enableWorldSpaceMove and isInitFinish are not touched and keep their current values.
        /// </summary>
        public bool Reset()
        {
            Agent.srCamera = null;
            Agent.srRpg = null;
            Agent.followTarget = null;
            Agent.enableMove = false;
            Agent.enableRotate = false;
            Agent.enableZoom = false;
            Agent.enableFollowPosition = false;
            Agent.enableFollowRotation = false;
            Agent.enableTerrainConstraint = false;
            Agent.enableLimitView = false;
            Agent.hRotateSpeed = 1f;
            Agent.hhMoveSpeed = 1f;
            Agent.zoomSpeed = 1f;
            Agent.moveSensitivity = 0;
            // Depression 90 and elevation -90 give a pitch range of [-90, 90] degrees in
            // RoatateAngleLimit.
            Agent.depression = 90f;
            Agent.elevation = -90f;
            // These are the standard axis names of Unity's default Input Manager setup.
            Agent.hhMoveAxes = new string[] { "Horizontal" };
            Agent.hvMoveAxes = new string[] { "Vertical" };
            Agent.hRotateAxes = new string[] { "Mouse X" };
            Agent.vRotateAxes = new string[] { "Mouse Y" };
            Agent.zoomAxes = new string[] { "Mouse ScrollWheel" };
            Agent.initFinishCallback = null;
            Agent.zoomCenter = null;
            Agent.curZoomSpeed = 0;
            Agent.zoomRub = 0.02f;
            Agent.followSensitive = 0;
            Agent.followOffest = new Vector3();
            Agent.minZoomDistance = 0;
            Agent.maxZoomDistance = 150f;
            Agent.offsetDistance = 0;
            Agent.responseHeight = 1f;
            Agent.preResponseRadius = 0;
            Agent.blConstrainted = false;
            // -1 stands for "no response chain" until SetControlObject looks one up.
            Agent.responChainID = -1;
            return true;
        }

        /// <summary>
        /// Returns false when no camera is bound. Otherwise it destroys the camera with true as the
        /// argument, clears zoom and terrain state, and clears isInitFinish, which Init sets back
        /// to true.
        /// </summary>
        public bool Destroy(bool isImmediate = false)
        {
            if (Agent.srCamera == null)
            {
                return false;
            }
            Agent.srCamera.Destroy(true);
            Agent.preResponseRadius = 0;
            Agent.blConstrainted = false;
            Agent.curZoomSpeed = 0;
            Agent.srCamera = null;
            Agent.isInitFinish = false;
            return true;
        }
        #endregion
        #endregion
        #endregion

        #region 内部方法——————————————————————————————————————————

        #region 视角更新
        /// <summary>
        /// 视角跟随设备位置（通过Slider属性）
        /// </summary>
        private void TODOFollowPostion()
        {
            // Places the root at the target plus forward * offsetDistance plus up *
            // followOffest.y; the x and z of followOffest are not used. For example, a target at
            // (0,0,0) facing +z with up +y, offsetDistance -5 and followOffest.y 2 puts the root
            // at (0,2,-5), behind and above the target.
            if (Agent.followTarget == null && Agent.srRpg != null && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                //相机挂关节点，绑定跟随，(目前加了 up方向，可能会歪) 
                Agent.srCamera.SetRootPosition(Agent.srRpg.GetPosition() + Agent.srRpg.GetForwardDir() * Agent.offsetDistance
                    + Agent.srRpg.GetUpDir() * Agent.followOffest.y
                    );


            }
            else if (Agent.followTarget != null && Agent.srRpg == null && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                //相机挂关节点，绑定跟随，(目前加了 up方向，可能会歪) 
                Agent.srCamera.SetRootPosition(Agent.followTarget.transform.position
                    + Agent.followTarget.transform.forward * Agent.offsetDistance
                    + Agent.followTarget.transform.up * Agent.followOffest.y);
            }
        }

        /// <summary>
        /// The target's forward is flattened onto the xz plane, so the camera turns to the target's
        /// heading but never takes on its pitch. The look point is one flattened forward step from
        /// the camera root.
        /// </summary>
        private void TODOFollowRotation()
        {
            if (Agent.followTarget == null && Agent.srRpg != null && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                var forDir = new Vector3(Agent.srRpg.GetForwardDir().x, 0, Agent.srRpg.GetForwardDir().z);
                Agent.srCamera.LookAt(Agent.srCamera.GetRootPosition() + forDir);
            }
            else if (Agent.followTarget != null && Agent.srRpg == null && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                var forDir = new Vector3(Agent.followTarget.transform.forward.x, 0, Agent.followTarget.transform.forward.z);
                Agent.srCamera.LookAt(Agent.srCamera.GetRootPosition() + forDir);
            }
        }

        /// <summary>
        /// Works on the camera's rotator: yaw is added freely, and pitch always goes through
        /// RoatateAngleLimit, whatever the isLimiteView argument is.
        /// </summary>
        private void CameraRotate(bool isLimiteView)
        {

            if (Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                //获取水平轴输入值
                float hValue = 0;
                // Axes are tried in list order and the first nonzero reading wins. With {"Mouse
                // X", "Joy X"}, a Mouse X of 0.5 hides any Joy X input, and all-zero readings
                // leave the value at 0.
                for (int i = 0; i < Agent.hRotateAxes.Length; i++)
                {
                    hValue = AxisManager.GetAxis(Agent.hRotateAxes[i], -1);
                    if (hValue != 0)
                    {
                        break;
                    }
                }
                //获取垂直轴输入值
                float vValue = 0;
                for (int i = 0; i < Agent.vRotateAxes.Length; i++)
                {
                    vValue = AxisManager.GetAxis(Agent.vRotateAxes[i], -1);
                    if (vValue != 0)
                    {
                        break;
                    }
                }

                float cuRotateValueX = Agent.srCamera.GetVector3Rotator().x;
                // Yaw grows by h * hRotateSpeed * deltaTime each frame and is never wrapped or
                // clamped here.
                float cuRotateValueY = Agent.srCamera.GetVector3Rotator().y + hValue * Agent.hRotateSpeed * Time.deltaTime;
                float cuRotateValueZ = Agent.srCamera.GetVector3Rotator().z;

                //地形约束检测射线检测方式
                if (Agent.enableTerrainConstraint)
                {
                    // Casts downward from the camera GameObject for responseHeight units (1 by
                    // default). A hit means the camera is close above a collider.
                    Ray ray = new Ray(Agent.srCamera.CameraGameObject.transform.position, Vector3.down);
                    RaycastHit hit;
                    Physics.Raycast(ray, out hit, Agent.responseHeight);
                    // The red line shows the probe in the Scene view only and has no effect on the
                    // result.
                    Debug.DrawLine(ray.origin, ray.origin + Vector3.down * Agent.responseHeight, Color.red);
                    // Nothing below within range: constraint state is cleared and pitch moves
                    // freely within the elevation/depression limits.
                    if (hit.collider == null)
                    {
                        Agent.blConstrainted = false;
                        Agent.preResponseRadius = 0;
                        cuRotateValueX = RoatateAngleLimit(vValue, Agent.elevation, Agent.depression, Agent.srCamera.GetVector3Rotator().x, Agent.vRotateSpeed);
                    }
                    else
                    {
                        // Near ground, pitch is applied only when vRotateSpeed * vValue is
                        // non-negative. Otherwise cuRotateValueX keeps the current x, so pitch can
                        // move in one direction only while the ray hits.
                        if (Agent.vRotateSpeed * vValue >= 0)
                        {
                            cuRotateValueX = RoatateAngleLimit(vValue, Agent.elevation, Agent.depression, Agent.srCamera.GetVector3Rotator().x, Agent.vRotateSpeed);
                        }
                    }
                }
                else
                {
                    cuRotateValueX = RoatateAngleLimit(vValue, Agent.elevation, Agent.depression, Agent.srCamera.GetVector3Rotator().x, Agent.vRotateSpeed);
                }

                // Roll (z) is passed through unchanged, and all three angles are written in one
                // SetRotator call.
                Agent.srCamera.SetRotator(new Vector3(cuRotateValueX, cuRotateValueY, cuRotateValueZ));
            }
        }

        /// <summary>
        /// Rotates the camera GameObject's transform instead of the rotator. It reads
        /// localEulerAngles but writes world eulerAngles, and the two agree only when the object
        /// has no rotated parent.
        /// </summary>
        private void CameraSelfRotate(bool isLimiteView)
        {
            if (Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {

                //NET ，主客户端为Cameraobject 不为cameraroot.
                GameObject cameraobj = Agent.srCamera.CameraGameObject;
                // A camera wrapper whose GameObject is gone is skipped quietly each frame.
                if (cameraobj == null)
                {
                    return;
                }

                float xy = 0;
                for (int i = 0; i < Agent.hRotateAxes.Length; i++)
                {
                    xy = AxisManager.GetAxis(Agent.hRotateAxes[i], -1);
                    if (xy != 0)
                    {
                        break;
                    }
                }
                float yz = 0;
                for (int i = 0; i < Agent.vRotateAxes.Length; i++)
                {
                    yz = AxisManager.GetAxis(Agent.vRotateAxes[i], -1);
                    if (yz != 0)
                    {
                        break;
                    }
                }

                // Unity reports this angle in [0, 360), so looking 10 degrees up gives 350.
                // RoatateAngleLimit folds it back to -10 before clamping.
                float lastX = cameraobj.transform.localEulerAngles.x;
                float limitX = 0;
                float rotateY = cameraobj.transform.localEulerAngles.y + xy * Agent.hRotateSpeed * Time.deltaTime;

                if (isLimiteView)
                {
                    //绕x轴旋转
                    limitX = RoatateAngleLimit(yz, Agent.elevation, Agent.depression, lastX, Agent.vRotateSpeed);//垂直轴受限
                    cameraobj.transform.eulerAngles = new Vector3(
                    limitX,
                    rotateY,
                    cameraobj.transform.eulerAngles.z
                    );
                }
                else
                {

                    // Unlimited mode sets yaw through the euler angles, then pitches around the
                    // local right axis with Rotate. Pitch is therefore never clamped and the
                    // camera can turn over the top.
                    cameraobj.transform.eulerAngles = new Vector3(
                    cameraobj.transform.eulerAngles.x,
                    rotateY,
                    cameraobj.transform.eulerAngles.z
                    );

                    //绕局部x轴旋转
                    cameraobj.transform.Rotate(Vector3.right, Agent.vRotateSpeed * yz * Time.deltaTime);//垂直轴无限
                }
                 

            }

        }


        #endregion

        #region 角度计算
        /// <summary>
        /// 角度约束
        /// </summary>
        /// <param name="axisValue"></param>
        /// <param name="fEle"></param>
        /// <param name="fDep"></param>
        /// <param name="curValue"></param>
        /// <param name="rotateSpeed"></param>
        /// <returns></returns>
        private float RoatateAngleLimit(float axisValue, float fEle, float fDep, float curValue, float rotateSpeed)
        {
            //fElevation:-90 Depression90 俯视角
            //fDepression：90 Elevation30 仰视角
            if (fEle > fDep)
            {
                // An inverted range (elevation above depression) freezes pitch at the current
                // value, returned without any normalization.
                return curValue;
            }
            // Example: curValue 350, axisValue 1, rotateSpeed 60, deltaTime 0.02 gives 351.2, and
            // 351.2 % 360 stays 351.2. Because it is above 180 it becomes -8.8, which lies inside
            // [-90, 90]. A negative value such as -200 folds to 160 instead.
            float result = curValue + axisValue * rotateSpeed * Time.deltaTime;
            result = result % 360;
            if (result > 180 && result < 360)
            {
                result = result - 360;
            }
            else if (result < -180 && result > -360)
            {
                result = 360 + result;
            }
            // Exactly 180 or -180 is not folded and is clamped straight to the nearer limit.
            result = Mathf.Clamp(result, fEle, fDep);

            return result;
        }
        #endregion

        #region 相机移动
        /// <summary>
        /// 相机平移
        /// </summary>
        /// <param name="worldSpace"></param>
        private void CameraMove(bool worldSpace = true)
        {
            // Moves the camera root rather than the camera object, so the camera's offset and
            // angles relative to the root are kept.
            if (Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                // Without a root there is nothing to move, so input this frame is ignored.
                if (Agent.srCamera.Root == null)
                {
                    return;
                }


                //获取水平轴输入值
                float hValue = 0;
                for (int i = 0; i < Agent.hhMoveAxes.Length; i++)
                {
                    hValue = AxisManager.GetAxis(Agent.hhMoveAxes[i], 0);
                    if (hValue != 0)
                    {
                        break;
                    }
                }


                //获取垂直轴输入值
                float vValue = 0;
                for (int i = 0; i < Agent.hvMoveAxes.Length; i++)
                {
                    vValue = AxisManager.GetAxis(Agent.hvMoveAxes[i], 0);
                    if (vValue != 0)
                    {
                        break;
                    }

                }
                //获取高度值
                float yjiao = 0;
                for (int i = 0; i < Agent.vMoveAxes.Length; i++)
                {
                    yjiao = AxisManager.GetAxis(Agent.vMoveAxes[i], 0);
                    if (yjiao != 0)
                    {
                        break;
                    }

                }


                Vector3 upDir = Vector3.up;
                Vector3 forDir = Vector3.forward;//前倾角：只改变水平轴方向，垂直方向不能改变
                Vector3 rigDir = Vector3.right;
                // World-space mode moves along the fixed world axes, whatever way the camera
                // faces, in three separate TranslateRoot calls.
                if (worldSpace)
                {
                    Agent.srCamera.TranslateRoot(forDir * vValue * Agent.hvMoveSpeed * Time.deltaTime);
                    Agent.srCamera.TranslateRoot(rigDir * hValue * Agent.hhMoveSpeed * Time.deltaTime);
                    Agent.srCamera.TranslateRoot(upDir * yjiao * Agent.vMoveSpeed * Time.deltaTime);

                    return;
                }


                //按照摄像机朝向的改变轴朝向（xz平移，其他轴按全局轴平移）
                forDir = new Vector3(Agent.srCamera.GetForwardDir().x, 0, Agent.srCamera.GetForwardDir().z);
                rigDir = Agent.srCamera.GetRightDir();

                Vector3 forShift = forDir * vValue * Agent.hvMoveSpeed * Time.deltaTime;
                Vector3 rigShift = rigDir * hValue * Agent.hhMoveSpeed * Time.deltaTime;
                Vector3 vShift = upDir * yjiao * Agent.vMoveSpeed * Time.deltaTime ;

                //基于全局坐标
                Agent.srCamera.SetRootPosition(Agent.srCamera.GetRootPosition() + forShift + rigShift + vShift);

            }
        }

        //平移自己（依赖：自身朝向）
        private void CameraSelfMove(bool worldSpace = true)
        {
            // Moves the camera GameObject itself instead of the root.
            if (Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                //获取水平轴输入值
                float hValue = 0;
                for (int i = 0; i < Agent.hhMoveAxes.Length; i++)
                {
                    hValue = AxisManager.GetAxis(Agent.hhMoveAxes[i], 0);
                    if (hValue != 0)
                    {
                        break;
                    }

                }
                //获取垂直轴输入值
                float vValue = 0;
                for (int i = 0; i < Agent.hvMoveAxes.Length; i++)
                {
                    vValue = AxisManager.GetAxis(Agent.hvMoveAxes[i], 0);
                    if (vValue != 0)
                    {
                        break;
                    }

                }
                //获取高度值
                float yjiao = 0;
                for (int i = 0; i < Agent.vMoveAxes.Length; i++)
                {
                    yjiao = AxisManager.GetAxis(Agent.vMoveAxes[i], 0);
                    if (yjiao != 0)
                    {
                        break;
                    }

                }


                GameObject obj = Agent.srCamera.CameraGameObject;
                Vector3 upDir = Vector3.up;
                Vector3 forDir = Vector3.forward;//前倾角：只改变水平轴方向，垂直方向不能改变
                Vector3 rigDir = Vector3.right;
                if (worldSpace)
                {
                    // Transform.Translate without a Space argument uses Space.Self, so this "world
                    // space" branch actually steps along the object's own local axes.
                    obj.transform.Translate(forDir * vValue * Agent.hvMoveSpeed * Time.deltaTime);
                    obj.transform.Translate(Vector3.right * hValue * Agent.hhMoveSpeed * Time.deltaTime);
                    obj.transform.Translate(upDir * yjiao * Agent.vMoveSpeed * Time.deltaTime);
                    return;
                }

                // Unlike CameraMove, the flattened forward is normalized here, so forward speed
                // does not depend on pitch. Height still follows world up.
                GetV3Axis(obj, out forDir, out rigDir);
                obj.transform.position += forDir * vValue * Agent.hvMoveSpeed * Time.deltaTime;
                obj.transform.position += rigDir * hValue * Agent.hhMoveSpeed * Time.deltaTime;
                obj.transform.position += upDir * yjiao * Agent.vMoveSpeed * Time.deltaTime;
            }
        }

        /// <summary>
        /// 获取世界坐标下gobj的y轴旋转角
        /// </summary>
        /// <param name="gObject"></param>
        /// <param name="forward"></param>
        /// <param name="right"></param>
        private void GetV3Axis(GameObject gObject, out Vector3 forward, out Vector3 right)
        {
            // Falls back to the world axes when no object is given.
            forward = Vector3.forward;
            right = Vector3.right;
            if (gObject == null)
            {
                return;
            }
            // If the object looks straight up or down, the flattened vector is near zero and
            // Vector3.Normalize returns zero, so forward input does nothing.
            forward = Vector3.Normalize(new Vector3(gObject.transform.forward.x, 0, gObject.transform.forward.z));
            right = gObject.transform.right;
        }

        /// <summary>
        /// 滚轮控制
        /// </summary>
        private void CameraZoom()
        {
            // Zoom has inertia: a scroll reading sets a speed, and that speed decays a fixed step
            // per frame while the slider keeps moving.
            if (Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                //获取输入值
                float zoom = 0;
                for (int i = 0; i < Agent.zoomAxes.Length; i++)
                {
                    zoom = AxisManager.GetAxis(Agent.zoomAxes[i], 0);
                    if (zoom != 0)
                    {
                        break;
                    }

                }

                // A nonzero reading replaces the current speed; a zero reading lets the previous
                // speed keep coasting.
                if (zoom != 0)
                {
                    Agent.curZoomSpeed = zoom;
                }
                // The slider z is kept within [-maxZoomDistance, -minZoomDistance], which is -150
                // to 0 with Reset's defaults. Example: z -10, speed 0.1, zoomSpeed 1000 and
                // deltaTime 0.02 give -10 + 2 = -8.
                var dis = Mathf.Clamp(Agent.srCamera.GetSlider().z + Agent.curZoomSpeed * Agent.zoomSpeed * Time.deltaTime, -Agent.maxZoomDistance, -Agent.minZoomDistance);

                Agent.srCamera.SetSlider(new Vector3(Agent.srCamera.GetSlider().x, Agent.srCamera.GetSlider().y, dis));

                // Friction works per frame, not per second: each frame the speed moves zoomRub
                // closer to zero and snaps to 0 once inside ±zoomRub. With 0.1 and the default
                // 0.02, it goes 0.08, 0.06, 0.04, about 0.02, then 0, so coasting lasts a few
                // frames whatever the frame rate.
                if (Agent.curZoomSpeed < Agent.zoomRub && Agent.curZoomSpeed > -Agent.zoomRub)
                {
                    Agent.curZoomSpeed = 0;
                }
                else if (Agent.curZoomSpeed >= Agent.zoomRub)
                {
                    Agent.curZoomSpeed -= Agent.zoomRub;
                }
                else
                {
                    Agent.curZoomSpeed += Agent.zoomRub;
                }
                // Records the current zoom distance while the zoom is still moving under terrain
                // constraint; the value is cleared again by Reset and Destroy.
                if (Agent.enableTerrainConstraint && Agent.curZoomSpeed != 0 && Agent.srCamera != null && Agent.srCamera.IsInitFinish)
                {
                    Agent.preResponseRadius = Mathf.Abs(Agent.srCamera.GetSlider().z);
                }
            }
        }

        //滚轮控制自己
        private void CameraSelfZoom()
        {
            // Moves the camera object along its own forward with no inertia and no distance clamp.
            if (Agent.srCamera != null && Agent.srCamera.IsInitFinish)
            {
                GameObject obj = Agent.srCamera.CameraGameObject;
                if (obj == null)
                {
                    return;
                }
                //获取输入值
                float zoom = 0;
                for (int i = 0; i < Agent.zoomAxes.Length; i++)
                {
                    zoom = AxisManager.GetAxis(Agent.zoomAxes[i], 0);
                    if (zoom != 0)
                    {
                        break;
                    }

                }

                // Zoom happens only when zoomCenter has no value, which is how Reset leaves it.
                // With a zoom center set, this method does nothing.
                if (!Agent.zoomCenter.HasValue)
                {
                    obj.transform.Translate(Vector3.forward * zoom * Agent.zoomSpeed * Time.deltaTime, Space.Self);
                    return;
                }
            }
        }
        #endregion
        #endregion
    }
}
