/*
 * Presents one ISRCameraControl facade over a set of camera manipulates held by the base class.
 * Every operation is forwarded to each entry of manipulates.Values in turn, and the boolean
 * results are combined so a call succeeds only if no manipulate reported failure. Frame callbacks
 * go only to manipulates that also implement the matching update handler interface. The properties
 * keep configuration in internal fields and apply a few rules on write: moving and position
 * following exclude each other, as do rotating and rotation following; zoom distances keep min at
 * or below max; and some values are clamped.
 */
using System;
using System.Linq;
using SRInteractiveBaseLib;
using SRInputInteractiveLib;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using Tomato;
using Autofac;

namespace SRInputPerformanceLib
{
    /// <summary>
    /// Registered under an agent key and both input implementation keys, so all three resolve
    /// ISRCameraControl to this aggregator.
    /// </summary>
    [Register(typeof(ISRCameraControl), "Agent")]
    [Register(typeof(ISRCameraControl), "SRUnityInput")]
    [Register(typeof(ISRCameraControl), "BraribexViveInput")]
    public class SRPerformanceCameraControlAgent : BaseComponentAgent<ISRCameraControlManipulate>, ISRCameraControl, ISRPerformance, ISREventUpdateHandler, ISREventFixedUpdateHandler, ISREventLateUpdateHandler
    {
        /// <summary>
        /// IsInitFinish is computed from this reference being non-null, not from isInitFinish;
        /// SRCamera exposes it read-only.
        /// </summary>
        internal IMinoLixMainInput srCamera = null;
        internal GameObject followTarget = null;
        internal ISRRpgRole srRpg = null;

        internal Action<bool> initFinishCallback = null;
        internal bool isInitFinish = false;

        #region axis dependency
        /// <summary>
        /// The defaults are Unity's standard Input Manager axis names.
        /// </summary>
        internal string[] hhMoveAxes = new string[] { "Horizontal" };
        internal string[] hvMoveAxes = new string[] { "Vertical" };
        /// <summary>
        /// Starts empty, unlike the other axis lists; the Set...Axis methods below forward to the
        /// manipulates and do not write these arrays.
        /// </summary>
        internal string[] vMoveAxes = new string[] { };
        internal string[] hRotateAxes = new string[] { "Mouse X" };
        internal string[] vRotateAxes = new string[] { "Mouse Y" };
        internal string[] zoomAxes = new string[] { "Mouse ScrollWheel" };
        #endregion

        #region manipulate dependency
        internal bool enableZoom = false;
        internal bool enableMove = false;
        internal bool enableRotate = false;
        internal bool enableFollowPosition = false;
        internal bool enableFollowRotation = false;
        internal bool enableTerrainConstraint = false;
        //是否约束到了 不可查看，不可移动，不可旋转的区域
        internal bool blConstrainted = false;
        internal bool enableLimitView = false;
        internal bool enableWorldSpaceMove = false;
        internal bool enableSelfControl = false;
        #endregion

        #region method dependency
        internal float hhMoveSpeed = 1.0f;
        internal float hvMoveSpeed = 1.0f;
        internal float vMoveSpeed = 1.0f;
        /// <summary>
        /// Its setter clamps it to -90..90, the same range used for Depression.
        /// </summary>
        internal float moveSensitivity = 0.001f;
        internal float hRotateSpeed = 1.0f;
        internal float vRotateSpeed = 1.0f;
        /// <summary>
        /// The Depression setter clamps it to -90..90.
        /// </summary>
        internal float depression = 45.0f;
        internal float elevation = -45.0f;
        internal float zoomSpeed = 1.0f;
        /// <summary>
        /// Kept non-negative by the ZoomRub setter; negative input becomes 0.
        /// </summary>
        internal float zoomRub = 0.02f;
        //视角缩放
        //视角中心点 nullable
        internal Nullable<Vector3> zoomCenter = null;
        //当前缩放速度
        internal float curZoomSpeed = 0;
        //最大最小视角距离
        internal float minZoomDistance = 0;
        /// <summary>
        /// The MinZoomDistance and MaxZoomDistance setters keep min at or below max, each clamping
        /// against the other's current value.
        /// </summary>
        internal float maxZoomDistance = 150;

        //环境限制参数
        internal float preResponseRadius = 5;
        //碰撞距离
        internal float responseHeight = 1;

        //跟随目标参数
        internal float followSensitive = 1;

        //相机与目标的三维空间偏移
        internal Vector3 followOffest = Vector3.zero;

        //相机与目标的三维空间偏移 距离的改变量
        internal float offsetDistance;

        internal int responChainID = -1;

        internal SRPositionLockMode cameraPositionLockMode;
        #endregion

        #region ctor method 及 属性

        public IMinoLixMainInput SRCamera
        {
            get
            {
                return srCamera;
            }
        }

        public bool IsInitFinish
        {
            get
            {
                return srCamera != null;
            }
        }

        public Action<bool> InitFinishCallback
        {
            get
            {
                return initFinishCallback;
            }
            set
            {
                this.initFinishCallback = value;
            }
        }

        /// <summary>
        /// Turning move on forces position following off, while turning it off leaves following as
        /// it was, so these setters can leave both false but never both true.
        /// </summary>
        public bool EnableMove
        {
            get
            {
                return enableMove;
            }
            set
            {
                enableMove = value;
                if (value)
                {
                    enableFollowPosition = !value;
                }
            }
        }

        /// <summary>
        /// Same exclusion as EnableMove, between rotating and following the target's rotation.
        /// </summary>
        public bool EnableRotate
        {
            get
            {
                return enableRotate;
            }
            set
            {
                enableRotate = value;
                if (value)
                {
                    enableFollowRotation = !value;
                }
            }
        }

        /// <summary>
        /// Disabling zoom also zeroes curZoomSpeed, so any remaining zoom speed is dropped instead
        /// of being kept until zoom is enabled again.
        /// </summary>
        public bool EnableZoom
        {
            get
            {
                return this.enableZoom;
            }
            set
            {
                enableZoom = value;
                if (!value)
                {
                    curZoomSpeed = 0;
                }
            }
        }

        public bool EnableFollowPosition
        {
            get
            {
                return this.enableFollowPosition;
            }
            set
            {
                // Writes the enableMove field directly, so the EnableMove setter logic is not
                // re-entered.
                this.enableFollowPosition = value;
                if (value)
                {
                    this.enableMove = !value;
                }
            }
        }

        public bool EnableFollowRotation
        {
            get
            {
                return this.enableFollowRotation;
            }
            set
            {
                this.enableFollowRotation = value;
                if (value)
                {
                    this.enableRotate = !value;
                }
            }
        }

        public bool EnableTerrainConstraint
        {
            get
            {
                return this.enableTerrainConstraint;
            }
            set
            {
                this.enableTerrainConstraint = value;
            }
        }

        public bool EnableLimitView
        {
            get
            {
                return this.enableLimitView;
            }
            set
            {
                this.enableLimitView = value;
            }
        }

        public SRPositionLockMode CameraPositionLockMode
        {
            get
            {
                return this.cameraPositionLockMode;
            }
            set
            {
                this.cameraPositionLockMode = value;
            }
        }

        internal Action<string, ISRCameraControl> moveCallback;
        public Action<string, ISRCameraControl> MoveCallback
        {
            get
            {
                return this.moveCallback;
            }
            set
            {
                this.moveCallback = value;
            }
        }
        #endregion

        #region interface dependency

        #region axes
        public float HHMoveSpeed
        {
            get
            {
                return this.hhMoveSpeed;
            }
            set
            {
                this.hhMoveSpeed = value;
            }
        }

        public float HVMoveSpeed
        {
            get
            {
                return this.hvMoveSpeed;
            }
            set
            {
                this.hvMoveSpeed = value;
            }
        }

        public float VMoveSpeed
        {
            get
            {
                return this.vMoveSpeed;
            }
            set
            {
                this.vMoveSpeed = value;
            }
        }

        public float HRotateSpeed
        {
            get
            {
                return this.hRotateSpeed;
            }
            set
            {
                this.hRotateSpeed = value;
            }
        }

        public float VRotateSpeed
        {
            get
            {
                return this.vRotateSpeed;
            }
            set
            {
                this.vRotateSpeed = value;
            }
        }

        #endregion

        #region camera operations params

        public float MoveSensitivity
        {
            get
            {
                return this.moveSensitivity;
            }
            set
            {
                this.moveSensitivity = Mathf.Clamp(value, -90f, 90f);
            }
        }

        public float Depression
        {
            get
            {
                return this.depression;
            }
            set
            {
                this.depression = Mathf.Clamp(value, -90.0f, 90.0f);
            }
        }

        public float Elevation
        {
            get
            {
                return this.elevation;
            }
            set
            {
                //不控制
                this.elevation = value;
            }
        }

        /// <summary>
        /// Always stores the value; unless self control is on, a non-null center also moves the
        /// camera root there at once. Setting null, or setting a center before a camera is
        /// attached, only stores it, and nothing in this class applies it later.
        /// </summary>
        public Nullable<Vector3> CenterPos
        {
            get
            {
                return zoomCenter;
            }
            set
            {
                zoomCenter = value;

                //自主控制视角时不设置相机位置
                if (!enableSelfControl)
                {
                    if (this.SRCamera != null)
                    {
                        if (zoomCenter.HasValue)
                        {
                            this.SRCamera.SetRootPosition(zoomCenter.Value, false);
                        }
                    }
                }
            }
        }

        public float ZoomSpeed
        {
            get
            {
                return this.zoomSpeed;
            }
            set
            {
                this.zoomSpeed = value;
            }
        }

        /// <summary>
        /// 每次Zoom递减的量
        /// 递减的快慢，即滚动速度的改变速度
        /// </summary>
        public float ZoomRub
        {
            get
            {
                return this.zoomRub;
            }
            set
            {
                //滚动差量上限为0，表示没有衰减，径向缩放
                if (value < 0)
                {
                    this.zoomRub = 0;
                }
                else
                {
                    this.zoomRub = value;
                }
            }
        }

        /// <summary>
        /// zoom方式下，视点离开视角中心最小距离
        /// </summary>
        public float MinZoomDistance
        {
            get
            {
                return this.minZoomDistance;
            }
            set
            {
                // Clamped against the current maximum: with max 150, setting min to 200 stores
                // 150, so to raise both limits past the current max, set the maximum first.
                this.minZoomDistance = Mathf.Min(value, this.maxZoomDistance);
            }
        }

        /// <summary>
        /// zoom方式下，视点离开视角中心最大距离
        /// </summary>
        public float MaxZoomDistance
        {
            get
            {
                return this.maxZoomDistance;
            }
            set
            {
                // Clamped against the current minimum: with min 20, setting max to 10 stores 20.
                this.maxZoomDistance = Mathf.Max(value, this.minZoomDistance);
            }
        }

        /// <summary>
        /// 响应高度
        /// </summary>
        public float ResponseHeight
        {
            get
            {
                return this.responseHeight;
            }

            set
            {
                this.responseHeight = value;
            }
        }

        /// <summary>
        /// 跟随灵敏度
        /// </summary>
        public float FollowSensitive
        {
            get
            {
                return this.followSensitive;
            }
            set
            {
                this.followSensitive = value;
            }
        }

        /// <summary>
        /// 相机跟随目标的偏移量
        /// </summary>
        public Vector3 FollowOffest
        {
            get
            {
                return this.followOffest;
            }
            set
            {
                this.followOffest = value;

                // Only the horizontal part counts. For example, an offset of (3, 2, -4) gives
                // xzOffset (3, 0, -4) and distance 5, and because z is negative, offsetDistance
                // becomes -5.
                Vector3 xzOffset = new Vector3(this.followOffest.x, 0, this.followOffest.z);

                float distance = Vector3.Distance(xzOffset, Vector3.zero);
                if (this.followOffest.z < 0)
                {
                    this.offsetDistance = -distance;
                }
                else
                {
                    this.offsetDistance = distance;
                }
            }
        }
        #endregion

        #region other operations
        /// <summary>
        /// When true, setting CenterPos no longer moves the camera root; turning it on does not
        /// undo a move already made.
        /// </summary>
        public bool EnableSelfControl
        {
            get
            {
                return this.enableSelfControl;
            }
            set
            {
                this.enableSelfControl = value;
            }
        }

        public bool EnableWorldSpaceMove
        {
            get
            {
                return this.enableWorldSpaceMove;
            }
            set
            {
                this.enableWorldSpaceMove = value;
            }
        }
        #endregion

        #endregion

        #region interface methods

        /// <summary>
        /// Forwards initialisation to each manipulate; there is no result to combine.
        /// </summary>
        public override void Init()
        {
            foreach (var op in manipulates.Values)
            {
                op.Init();
            }
        }

        //设置控制摄像机
        public  bool SetControlObject(IMinoLixMainInput camera
            , Action<bool> callback = null
            , bool isDestroyPrev = false)
        {
            // Every manipulate receives the call even after one fails, and the result is true only
            // if none returned false, which includes having no manipulates at all; the methods
            // below follow the same pattern.
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetControlObject(camera, callback, isDestroyPrev))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same fan-out as the IMinoLixMainInput overload, passing the raw GameObject and the same
        /// callback to each manipulate.
        /// </summary>
        public bool SetControlObject(GameObject cameraObject
            , Action<bool> callback = null
            , bool isDestroyPrev = false)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetControlObject(cameraObject, callback, isDestroyPrev))
                {
                    retVal = false;
                }
            }
            
            return retVal;
        }

        //设置 摄像机跟随目标
        public bool SetFollowTarget(ISRRpgRole role)
        {
            // The agent's own followTarget and srRpg fields are not touched; only the manipulates
            // receive the role.
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetFollowTarget(role))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        //设置 摄像机跟随目标
        public bool SetFollowTarget(GameObject roleObject)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetFollowTarget(roleObject))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// One failing manipulate makes the whole call return false, even though the others have
        /// already applied the position.
        /// </summary>
        public bool SetCameraTheoryPosition(Vector3 pos)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetCameraTheoryPosition(pos))
                {
                    retVal = false;
                }
            }
            return retVal;
        }


        #region set axis names
        /// <summary>
        /// params allows SetHHMoveAxis() with no names, which forwards an empty array.
        /// </summary>
        public bool SetHHMoveAxis(params string[] axesName)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetHHMoveAxis(axesName))
                {
                    retVal = false;
                }
            }
            return retVal;
        }


        public bool SetHVMoveAxis(params string[] axesName)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetHVMoveAxis(axesName))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public bool SetHRotateAxis(params string[] axesName)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetHRotateAxis(axesName))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public bool SetVMoveAxis(params string[] axesName)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetVMoveAxis(axesName))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public bool SetVRotateAxis(params string[] axesName)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetVRotateAxis(axesName))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public bool SetZoomAxis(params string[] axesName)
        {
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.SetZoomAxis(axesName))
                {
                    retVal = false;
                }
            }
            return retVal;
        }
        #endregion

        //恢复初始状态
        public bool Reset()
        {
            // Resets each manipulate; the agent's own fields, such as the enable flags and speeds,
            // keep their values.
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.Reset())
                {
                    retVal = false;
                }
            }
            return retVal;
        }
        //销毁模型
        public bool Destroy(bool isImmediate = false)
        {
            // isImmediate is passed on unchanged to every manipulate.
            bool retVal = true;
            foreach (var op in manipulates.Values)
            {
                if (!op.Destroy(isImmediate))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public void OnUpdate()
        {
            foreach (var op in manipulates.Values)
            {
                // The manipulate interface exposes OnUpdate, but it is called only on manipulates
                // that also implement ISREventUpdateHandler.
                if (op is ISREventUpdateHandler)
                {
                    op.OnUpdate();
                }
            }
        }

        public void OnFixedUpdate()
        {
            foreach (var op in manipulates.Values)
            {
                // Same filter, applied to the fixed physics step.
                if (op is ISREventFixedUpdateHandler)
                {
                    op.OnFixedUpdate();
                }
            }
        }

        public void OnLateUpdate()
        {
            foreach (var op in manipulates.Values)
            {
                // Same filter for late update, which Unity runs after every Update.
                if (op is ISREventLateUpdateHandler)
                {
                    op.OnLateUpdate();
                }
            }
        }
        #endregion
    }
}
