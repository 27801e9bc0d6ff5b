/*
 * Drives a layered camera rig from named input axes, once per frame in OnLateUpdate. The rig has a
 * Root that is positioned by following a target or by move input, and a Rotator whose local pitch
 * and yaw come from rotate input or from following. It also has a Slider whose local z is the zoom
 * distance, kept between -MaxZoomDistance and -MinZoomDistance, and the camera object itself,
 * which gets its own pitch at the limits. A control object must be set through SetControlObject
 * before any of these steps touch a transform, and every axis read passes the response chain ID
 * resolved there. The Enable* and Follow* setters keep manual move and position following, and
 * manual rotate and rotation following, from both being switched on. GetDataToBeMigrate and
 * MigrateData carry most of the settings over to another instance.
 */
using MinoLix;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [Autofac.Register(typeof(ISRCameraControl), "Mouse")]
    class SRCameraControlComponent : SRInteractiveComponent, ISRCameraControl, ISREventUpdateHandler, ISREventFixedUpdateHandler, ISREventLateUpdateHandler
    {
        #region Field
        /// <summary>
        /// The rig being driven: null until SetControlObject succeeds, and cleared again by Reset
        /// and Destroy. Every per-frame step checks it before touching transforms.
        /// </summary>
        private IMinoLixMainInput m_srCamera = null;

        public IMinoLixMainInput SRCamera { get { return m_srCamera; } }

        /// <summary>
        /// Follow target as a plain GameObject. SetFollowTarget keeps this and m_srRpg mutually
        /// exclusive, and the follow steps only act when exactly one of the two is set.
        /// </summary>
        private GameObject m_followTarget = null;

        private ISRRpgRole m_srRpg = null;

        private bool m_enableMove = false;

        /// <summary>
        /// Turning position following on switches manual movement off. Turning it off leaves
        /// EnableMove as it was, so the root then stays where it is until EnableMove is set.
        /// </summary>
        public bool FollowPosition
        {
            get { return m_followPosition; }
            set
            {
                m_followPosition = value;
                if (m_followPosition == true)
                {
                    m_enableMove = !m_followPosition;
                }
            }
        }

        /// <summary>
        /// Turning rotation following on switches EnableRotate off; setting it to false changes
        /// nothing else.
        /// </summary>
        public bool FollowRotation
        {
            get { return m_followRotation; }
            set
            {
                m_followRotation = value;
                if (m_followRotation == true)
                {
                    m_enableRoate = !m_followRotation;
                }
            }
        }

        private bool m_enableRoate = false;

        private bool m_enableZoom = false;

        private bool m_enableTerrainConstraint = false;

        /// <summary>
        /// 视力限制.
        /// </summary>
        private bool m_enableLimitView = false;

        private bool m_followPosition = false;

        private bool m_followRotation = false;

        private bool m_isInitFinish = false;

        /// <summary>
        /// Mirror of FollowPosition: enabling manual move drops position following, so through
        /// these two setters at most one of them is true.
        /// </summary>
        public bool EnableMove
        {
            get { return m_enableMove; }
            set
            {
                m_enableMove = value;
                if (m_enableMove == true)
                {
                    m_followPosition = !m_enableMove;
                }
            }
        }

        /// <summary>
        /// Mirror of FollowRotation: enabling manual rotation drops rotation following.
        /// </summary>
        public bool EnableRotate
        {
            get { return m_enableRoate; }
            set
            {
                m_enableRoate = value;
                if (m_enableRoate == true)
                {
                    m_followRotation = !m_enableRoate;
                }
            }
        }

        /// <summary>
        /// Disabling zoom also drops any leftover zoom inertia, so re-enabling it later does not
        /// resume a glide that was in progress.
        /// </summary>
        public bool EnableZoom
        {
            get { return m_enableZoom; }
            set
            {
                m_enableZoom = value;
                if (!m_enableZoom)
                {
                    m_curZoomSpeed = 0;
                }
            }
        }

        public bool EnableLimitView
        {
            get
            {
                return m_enableLimitView;
            }

            set
            {
                m_enableLimitView = value;
            }
        }

        public bool IsInitFinish
        {
            get
            {
                return m_isInitFinish;
            }
        }

        private float m_moveSensitivity = 0;

        private Action<bool> m_initFinishCallback = null;

        /// <summary>
        /// Stored callback that the parameterless Init override hands to Init(Action&lt;bool&gt;);
        /// Reset clears it.
        /// </summary>
        public Action<bool> InitFinishCallback
        {
            get
            {
                return m_initFinishCallback;
            }

            set
            {
                m_initFinishCallback = value;
            }
        }

        /// <summary>
        /// Degrees per frame per unit of rotate axis, for yaw directly and for pitch through
        /// RoatateAngleLimit.
        /// </summary>
        private float m_rotateSpeed = 1.0f;
        public float RotateSpeed
        {
            get { return m_rotateSpeed; }
            set { m_rotateSpeed = value; }
        }
        /// <summary>
        /// Distance per frame per unit of move axis. CameraRotate also uses it as the step by which
        /// the slider is pulled in or pushed out near terrain.
        /// </summary>
        private float m_moveSpeed = 1;
        public float MoveSpeed
        {
            get { return m_moveSpeed; }
            set { m_moveSpeed = value; }
        }
        /// <summary>
        /// Multiplies the current zoom speed each frame in CameraZoom.
        /// </summary>
        private float m_zoomSpeed = 1.0f;
        public float ZoomSpeed
        {
            get { return m_zoomSpeed; }
            set { m_zoomSpeed = value; }
        }
        private Vector3 m_followOffest;
        public Vector3 FollowOffest
        {
            get { return m_followOffest; }
            set
            {
                m_followOffest = value;
                Vector3 offestNoneZ = new Vector3(m_followOffest.x, 0f, m_followOffest.z);
                float distance = Vector3.Distance(offestNoneZ, Vector3.zero);

                if (m_followOffest.z < 0)
                {
                    m_offsetDistance = -distance;
                }
                else
                {
                    m_offsetDistance = distance;
                }

            }
        }
        private float m_followSensitive = 0;
        public float FollowSensitive
        {
            get { return m_followSensitive; }
            set { m_followSensitive = value; }
        }
        public float MoveSensitivity
        {
            get { return m_moveSensitivity; }
            set { m_moveSensitivity = value; }
        }
        /// <summary>
        /// Upper clamp for the rotator pitch in RoatateAngleLimit, in degrees on the [-180, 180]
        /// scale that method maps angles onto.
        /// </summary>
        private float m_depression = 90.0f;
        public float Depression
        {
            get { return m_depression; }
            set { m_depression = value; }
        }
        /// <summary>
        /// Lower clamp for that pitch; with the defaults the range is -90 to 90.
        /// </summary>
        private float m_elevation = -90.0f;
        public float Elevation
        {
            get { return m_elevation; }
            set { m_elevation = value; }
        }
        /// <summary>
        /// Length of the downward ray CameraRotate casts from the camera when the terrain
        /// constraint is on; ground closer than this counts as a hit.
        /// </summary>
        private float m_responseHeight = 1f;
        public float ResponseHeight
        {
            get { return m_responseHeight; }
            set { m_responseHeight = value; }
        }
        /// <summary>
        /// Setting it snaps the rig root to the object's position once, and only if a camera is
        /// already set; the root is not kept there afterwards.
        /// </summary>
        public GameObject AimZoomObject
        {
            get { return m_aimZoomObject; }
            set
            {
                m_aimZoomObject = value;
                if (m_srCamera != null && m_aimZoomObject != null)
                {
                    m_srCamera.Root.transform.position = m_aimZoomObject.transform.position;
                }
            }
        }
        /// <summary>
        /// The minimum cannot exceed the current maximum, and MaxZoomDistance cannot fall below the
        /// current minimum, so order matters. With the maximum at 150, setting the minimum to 200
        /// stores 150; raise the maximum first.
        /// </summary>
        public float MinZoomDistance
        {
            get { return m_minZoomDistance; }
            set { m_minZoomDistance = Mathf.Min(value, m_maxZoomDistance); }
        }
        public float MaxZoomDistance
        {
            get { return m_maxZoomDistance; }
            set { m_maxZoomDistance = Mathf.Max(value, m_minZoomDistance); }
        }
        /// <summary>
        /// Per-frame decay of zoom inertia, with negative values stored as 0. At 0 the zoom speed
        /// never decays, so one scroll keeps pushing the slider every frame and only the distance
        /// clamp holds it.
        /// </summary>
        public float ZoomRub
        {
            get { return m_zoomRub; }
            set
            {
                if (value < 0)
                {
                    m_zoomRub = 0;
                }
                else
                {
                    m_zoomRub = value;
                }
            }
        }
        public bool EnableTerrainConstraint
        {
            get { return m_enableTerrainConstraint; }
            set { m_enableTerrainConstraint = value; }
        }
        public Action<string, ISRCameraControl> MoveCallback { get; set; }
        public SRPositionLockMode CameraPositionLockMode { get; set; }
        /// <summary>
        /// Axis names are read in order, and each frame the first one returning non-zero wins. They
        /// are replaced through SetHMoveAxis and its sibling setters, which drop names the input
        /// manager does not know.
        /// </summary>
        private string[] m_hMoveAxes = new string[] { "Horizontal" };
        /// <summary>
        /// 摄像机纵向移动配置轴（可以设置多个轴）
        /// </summary>
        private string[] m_vMoveAxes = new string[] { "Vertical" };
        /// <summary>
        /// 摄像机横向旋转配置轴（可以设置多个轴）
        /// </summary>
        private string[] m_hRotateAxes = new string[] { "Mouse X" };
        /// <summary>
        /// 摄像机纵向旋转配置轴（可以设置多个轴）
        /// </summary>
        private string[] m_vRotateAxes = new string[] { "Mouse Y" };
        private string[] m_zoomAxes = new string[] { "Mouse ScrollWheel" };

        private GameObject m_aimZoomObject = null;

        /// <summary>
        /// Zoom inertia: set from the latest non-zero zoom axis and decayed by m_zoomRub each
        /// frame. It is reset to 0 on a new control object, when EnableZoom is set to false, and in
        /// Reset and Destroy.
        /// </summary>
        private float m_curZoomSpeed = 0;

        private float m_zoomRub = 0.02f;
        private float m_minZoomDistance = 0f;
        private float m_maxZoomDistance = 150f;
        /// <summary>
        /// Signed horizontal follow distance, derived in the FollowOffest setter.
        /// </summary>
        private float m_offsetDistance = 0f;
        /// <summary>
        /// Slider distance to restore after terrain pushed the camera in. It is recorded when a
        /// constraint starts and refreshed while zoom is still gliding with the constraint on.
        /// </summary>
        private float m_preResponseRadius = 0f;
        /// <summary>
        /// Set once ground is hit with positive vertical rotate input; it guards the one-time
        /// capture of m_preResponseRadius and is cleared when the constraint releases.
        /// </summary>
        private bool m_blConstrainted = false;
        /// <summary>
        /// Response chain of the current camera object, passed to every GetAxis call; -1 until a
        /// control object is set.
        /// </summary>
        private int m_responChainID = -1;
        #endregion Field


        #region InterfaceMethod

        /// <summary>
        /// 设置控制对象
        /// </summary>
        /// <param name="cameraObject">镜头游戏物体</param>
        /// <param name="callback">
        /// 设置是否成功。
        /// 如果成功返回true
        /// 如果不成功返回false
        /// </param>
        /// <param name="isDestroyPrev">如果要设置的游戏物体与原游戏物体不一致，那么，保留/删除原游戏物体。</param>
        /// <returns>
        /// 如果设置成功，返回true。
        /// 如果设置不成功，返回false。
        /// </returns>
        public bool SetControlObject(GameObject cameraObject, System.Action<bool> callback = null, bool isDestroyPrev = false)
        {
            if (cameraObject == null)
            {
                if (callback != null)
                {
                    callback(false);
                }

                return false;
            }

            // With isDestroyPrev, the old rig is destroyed only when its camera object differs
            // from the new one, so setting the same object again keeps it alive.
            if (isDestroyPrev && m_srCamera?.CameraGameObject != cameraObject)
                m_srCamera?.Destroy(true);

            cameraObject.Reset();
            // The shared device main input takes the object. On success that same input becomes
            // m_srCamera, so this overload always ends with m_srCamera being the device main
            // input.
            if (SRInputDeviceLib.SRVLInputManager.deviceMainInput.SetCamera(cameraObject) == true)
            {
                m_srCamera = SRInputDeviceLib.SRVLInputManager.deviceMainInput;
                // Drops zoom inertia left over from the previous camera.
                m_curZoomSpeed = 0;
                if (callback != null)
                {
                    callback(true);
                }
                // The chain ID is resolved after the callback has run, so inside the callback
                // m_responChainID still holds the previous value.
                m_responChainID = SREventFacade.responChainManager.GetResponChainByGameObejct(cameraObject);
                return true;
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }

                return false;
            }
        }

        /// <summary>
        ///设置控制对象
        /// </summary>
        /// <param name="camera">摄像机</param>
        /// <param name="callback">
        /// 设置是否成功。
        /// 如果成功返回true
        /// 如果不成功返回false
        /// </param>
        /// <param name="isDestroyPrev">如果要设置的游戏物体与原游戏物体不一致，那么，保留/删除原游戏物体。</param>
        /// <returns>
        /// 如果设置成功，返回true。
        /// 如果设置不成功，返回false。
        /// </returns>
        public bool SetControlObject(IMinoLixMainInput camera, Action<bool> callback = null, bool isDestroyPrev = false)
        {
            if (camera == null)
            {
                if (callback != null)
                {
                    callback(false);
                }

                return false;
            }

            if (isDestroyPrev && m_srCamera != camera)
                m_srCamera?.Destroy(true);

            // Setting the current camera again returns true without calling the callback. The
            // exception is when its game object is gone; then false is reported.
            if (m_srCamera == camera)
            {
                if (camera.CameraGameObject == null)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }

                    return false;
                }
                else
                {
                    return true;
                }
            }

            camera.CameraGameObject.Reset();
            m_srCamera = camera;
            m_curZoomSpeed = 0;
            if (callback != null)
            {
                callback(true);
            }
            m_responChainID = SREventFacade.responChainManager.GetResponChainByGameObejct(camera.CameraGameObject);
            return true;
        }

        /// <summary>
        /// 设置角色
        /// </summary>
        /// <param name="roleObject">角色</param>
        /// <returns>
        /// 如果设置成功，返回true。
        /// 如果设置不成功，返回false。
        /// </returns>
        public bool SetFollowTarget(GameObject roleObject)
        {
            if (roleObject == null)
            {
                return false;
            }

            // Clears the other kind of target so that only one is set, which the follow steps
            // require.
            m_followTarget = roleObject;
            m_srRpg = null;
            return true;
        }

        /// <summary>
        /// 设置角色
        /// </summary>
        /// <param name="role">角色</param>
        /// <returns>
        /// 如果设置成功，返回true。
        /// 如果设置不成功，返回false。
        /// </returns>
        public bool SetFollowTarget(ISRRpgRole role)
        {
            if (role == null)
            {
                return false;
            }

            // Clears the GameObject target for the same reason as the other overload.
            m_srRpg = role;
            m_followTarget = null;
            return true;
        }

        public override void Init()
        {
            // Init cannot fail, so any stored callback is called with true before the base update
            // starts.
            Init(m_initFinishCallback);
            base.StartUpdate(0);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="callback">当初始化完成，会调用回调。如果初始化完成返回true.如果初始化不成功返回false.</param>
        /// <returns>当前是否初始化完成，如果初始化完成返回true.如果初始化不成功返回false.</returns>
        public bool Init(Action<bool> callback = null)
        {
            // The component is simply marked finished and true is reported; Destroy is the only
            // shown path that sets it back to false.
            m_isInitFinish = true;
            if (callback != null)
            {
                callback(m_isInitFinish);
            }

            return m_isInitFinish;
        }

        /// <summary>
        /// 设置摄像机与角色的位移关系（角色的位移将角色移动的距离转化为摄像机的位置受到改变）
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool SetCameraTheoryPosition(Vector3 pos)
        {
            if (m_srCamera != null)
            {
                // The slider's local position is the camera's offset inside the rig, and its z is
                // what CameraZoom clamps. A z outside [-MaxZoomDistance, -MinZoomDistance] is
                // pulled back on the next frame with zoom enabled.
                m_srCamera.Slider.transform.localPosition = pos;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs the steps in a fixed order: following first, then manual move, rotate and zoom. Any
        /// manual input is therefore applied on top of following done in the same frame. Each step
        /// checks m_srCamera itself.
        /// </summary>
        public void OnLateUpdate()
        {
            if (m_followPosition)
            {
                TODOFollowPostion();
            }

            if (m_followRotation)
            {
                TODOFollowRotation();
            }

            if (m_enableMove)
            {
                CameraMove();
            }

            if (m_enableRoate)
            {
                CameraRotate();
            }

            if (m_enableZoom)
            {
                CameraZoom();
            }
        }

        public void OnUpdate()
        {

        }

        public void OnFixedUpdate()
        {

        }

        /// <summary>
        /// Only names known to the input manager are kept. If every given name is unknown the call
        /// fails and the old axes stay. Calling with no names succeeds and leaves the list empty,
        /// so that input then reads as 0. Example: ("Horizontal", "Bogus") with only the first
        /// configured stores just "Horizontal", logs an error for "Bogus" and returns true.
        /// </summary>
        public bool SetHMoveAxis(params string[] axesName)
        {
            List<string> takeEffectAxes = GetTakeEffectAxes(axesName);
            if (takeEffectAxes.Count == 0 && axesName.Length != 0)
            {
                return false;
            }

            m_hMoveAxes = takeEffectAxes.ToArray();
            return true;
        }
        /// <summary>
        /// Same filtering and failure rule as SetHMoveAxis.
        /// </summary>
        public bool SetVMoveAxis(params string[] axesName)
        {
            List<string> takeEffectAxes = GetTakeEffectAxes(axesName);
            if (takeEffectAxes.Count == 0 && axesName.Length != 0)
            {
                return false;
            }

            m_vMoveAxes = takeEffectAxes.ToArray();
            return true;
        }
        /// <summary>
        /// Same filtering and failure rule as SetHMoveAxis.
        /// </summary>
        public bool SetHRotateAxis(params string[] axesName)
        {
            List<string> takeEffectAxes = GetTakeEffectAxes(axesName);
            if (takeEffectAxes.Count == 0 && axesName.Length != 0)
            {
                return false;
            }

            m_hRotateAxes = takeEffectAxes.ToArray();
            return true;
        }
        /// <summary>
        /// Same filtering and failure rule as SetHMoveAxis.
        /// </summary>
        public bool SetVRotateAxis(params string[] axesName)
        {
            List<string> takeEffectAxes = GetTakeEffectAxes(axesName);
            if (takeEffectAxes.Count == 0 && axesName.Length != 0)
            {
                return false;
            }

            m_vRotateAxes = takeEffectAxes.ToArray();
            return true;
        }
        /// <summary>
        /// Same filtering and failure rule as SetHMoveAxis.
        /// </summary>
        public bool SetZoomAxis(params string[] axesName)
        {
            List<string> takeEffectAxes = GetTakeEffectAxes(axesName);
            if (takeEffectAxes.Count == 0 && axesName.Length != 0)
            {
                return false;
            }

            m_zoomAxes = takeEffectAxes.ToArray();
            return true;
        }

        /// <summary>
        /// 重置控制对象所有设置
        /// </summary>
        public bool Reset()
        {
            // Only the reference is dropped: unlike Destroy, the rig itself is not destroyed.
            // IsInitFinish, MoveCallback and CameraPositionLockMode are left as they are, and
            // everything else returns to its field initializer value.
            m_srCamera = null;
            m_srRpg = null;
            m_followTarget = null;
            m_enableMove = false;
            m_enableRoate = false;
            m_enableZoom = false;
            m_followPosition = false;
            m_followRotation = false;
            m_enableTerrainConstraint = false;
            m_enableLimitView = false;
            m_rotateSpeed = 1;
            m_moveSpeed = 1;
            m_zoomSpeed = 1;
            m_moveSensitivity = 0;
            m_depression = 90;
            m_elevation = -90;
            m_hMoveAxes = new string[] { "Horizontal" };
            m_vMoveAxes = new string[] { "Vertical" };
            m_hRotateAxes = new string[] { "Mouse X" };
            m_vRotateAxes = new string[] { "Mouse Y" };
            m_zoomAxes = new string[] { "Mouse ScrollWheel" };
            m_initFinishCallback = null;
            m_aimZoomObject = null;
            m_curZoomSpeed = 0;
            m_zoomRub = 0.02f;
            m_followSensitive = 0;
            m_followOffest = new Vector3();
            m_minZoomDistance = 0f;
            m_maxZoomDistance = 150f;
            m_offsetDistance = 0f;
            m_responseHeight = 1f;
            m_preResponseRadius = 0f;
            m_blConstrainted = false;
            m_responChainID = -1;
            return true;
        }

        /// <summary>
        /// 销毁控制对象，使得该Component控制的对象为空
        /// </summary>
        public bool Destroy(bool isImmediate = false)
        {
            // Returns false when there is no camera. Otherwise it destroys the rig, clears the
            // terrain and zoom state, and marks the component as not initialised; follow targets,
            // axes and speeds are kept.
            if (m_srCamera == null)
                return false;
            m_srCamera.Destroy(true);
            m_preResponseRadius = 0f;
            m_blConstrainted = false;
            m_curZoomSpeed = 0;
            m_srCamera = null;
            m_isInitFinish = false;

            return true;
        }

        /// <summary>
        /// 获取迁移数据
        /// </summary>
        /// <returns></returns>
        public override SRPerformanceMigrateDataBase GetDataToBeMigrate()
        {
            // Snapshot of settings for another instance. Zoom inertia, the terrain constraint
            // state and IsInitFinish are not included, so the receiving instance keeps its own
            // values for them.
            SRCamerControlMigrateData data = new SRCamerControlMigrateData();
            data.CopyFromBaseData(base.GetDataToBeMigrate());

            data.SrCamera = this.m_srCamera;
            data.FollowTarget = this.m_followTarget;
            data.SrRpg = this.m_srRpg;
            data.EnableMove = this.m_enableMove;
            data.EnableRoate = this.m_enableRoate;
            data.EnableZoom = this.m_enableZoom;
            data.EnableTerrainConstraint = this.m_enableTerrainConstraint;
            data.EnableLimitView = this.m_enableLimitView;

            data.FollowPosition = this.m_followPosition;
            data.FollowRotation = this.m_followRotation;
            data.RotateSpeed = this.m_rotateSpeed;
            data.MoveSpeed = this.m_moveSpeed;
            data.ZoomSpeed = this.m_zoomSpeed;
            data.MoveSensitivity = this.m_moveSensitivity;
            data.Depression = this.m_depression;
            data.Elevation = this.m_elevation;
            data.HMoveAxes = this.m_hMoveAxes;
            data.VMoveAxes = this.m_vMoveAxes;
            data.HRotateAxes = this.m_hRotateAxes;
            data.VRotateAxes = this.m_vRotateAxes;
            data.ZoomAxes = this.m_zoomAxes;
            data.InitFinishCallback = this.m_initFinishCallback;
            data.AimZoomObject = this.m_aimZoomObject;
            data.ZoomRub = this.m_zoomRub;

            data.FllowSensitive = this.m_followSensitive;
            data.FollowOffest = this.m_followOffest;
            data.MinZoomDistance = this.m_minZoomDistance;
            data.MaxZoomDistance = this.m_maxZoomDistance;
            data.OffsetDistance = this.m_offsetDistance;
            data.ResponseHeight = m_responseHeight;


            data.ResponChainID = this.m_responChainID;

            return data;

        }

        /// <summary>
        /// 数据迁移
        /// </summary>
        /// <param name="data">数据迁移类型</param>
        public override void MigrateData(SRPerformanceMigrateDataBase data)
        {
            base.MigrateData(data);

            SRCamerControlMigrateData camerControlData = data as SRCamerControlMigrateData;

            // Fields are written directly, bypassing the property setters. The follow/enable
            // exclusion and the min/max zoom ordering are therefore not enforced here, and
            // m_offsetDistance is taken as stored rather than derived from FollowOffest.
            this.m_srCamera = camerControlData.SrCamera;
            this.m_followTarget = camerControlData.FollowTarget;
            this.m_srRpg = camerControlData.SrRpg;
            this.m_enableMove = camerControlData.EnableMove;
            this.m_enableRoate = camerControlData.EnableRoate;
            this.m_enableZoom = camerControlData.EnableZoom;
            this.m_enableTerrainConstraint = camerControlData.EnableTerrainConstraint;
            this.m_enableLimitView = camerControlData.EnableLimitView;

            this.m_followPosition = camerControlData.FollowPosition;
            this.m_followRotation = camerControlData.FollowRotation;
            this.m_rotateSpeed = camerControlData.RotateSpeed;
            this.m_moveSpeed = camerControlData.MoveSpeed;
            this.m_zoomSpeed = camerControlData.ZoomSpeed;
            this.m_moveSensitivity = camerControlData.MoveSensitivity;
            this.m_depression = camerControlData.Depression;
            this.m_elevation = camerControlData.Elevation;
            this.m_hMoveAxes = camerControlData.HMoveAxes;
            this.m_vMoveAxes = camerControlData.VMoveAxes;
            this.m_hRotateAxes = camerControlData.HRotateAxes;
            this.m_vRotateAxes = camerControlData.VRotateAxes;
            this.m_zoomAxes = camerControlData.ZoomAxes;
            this.m_initFinishCallback = camerControlData.InitFinishCallback;
            this.m_aimZoomObject = camerControlData.AimZoomObject;
            this.m_zoomRub = camerControlData.ZoomRub;

            this.m_followSensitive = camerControlData.FllowSensitive;
            this.m_followOffest = camerControlData.FollowOffest;
            this.m_minZoomDistance = camerControlData.MinZoomDistance;
            this.m_maxZoomDistance = camerControlData.MaxZoomDistance;
            this.m_offsetDistance = camerControlData.OffsetDistance;
            this.m_responseHeight = camerControlData.ResponseHeight;

            this.m_responChainID = camerControlData.ResponChainID;
        }
        #endregion InterfaceMethod

        #region PrivateMethod
        /// <summary>
        /// Places the rig root at the target position, plus its forward scaled by the signed
        /// horizontal offset, plus its up scaled by offset.y. Example: offset (0, 3, -5) puts the
        /// root 5 units behind and 3 above the target, in the target's own axes. Nothing happens
        /// unless exactly one target is set and the root exists.
        /// </summary>
        private void TODOFollowPostion()
        {
            if (m_followTarget == null && m_srRpg != null && m_srCamera != null && m_srCamera.Root != null)
            {
                m_srCamera.Root.transform.position = m_srRpg.GetPosition(false) + m_srRpg.GetForwardDir() * m_offsetDistance + m_srRpg.GetUpDir() * m_followOffest.y;
            }
            else if (m_followTarget != null && m_srRpg == null && m_srCamera != null && m_srCamera.Root != null)
            {
                m_srCamera.Root.transform.position = m_followTarget.transform.position + m_followTarget.transform.forward * m_offsetDistance + m_followTarget.transform.up * m_followOffest.y;
            }
        }

        /// <summary>
        /// Turns the rig to the target's heading only. The forward vector is flattened onto the XZ
        /// plane and the camera looks at a point that far from the rotator, so the target's pitch
        /// and roll are ignored.
        /// </summary>
        private void TODOFollowRotation()
        {
            if (m_followTarget == null && m_srRpg != null && m_srCamera != null && m_srCamera.Rotator != null)
            {
                Vector3 flatVector = new Vector3(m_srRpg.GetForwardDir().x, 0f, m_srRpg.GetForwardDir().z);
                m_srCamera.LookAt(m_srCamera.Rotator.transform.position + flatVector);
            }
            else if (m_followTarget != null && m_srRpg == null && m_srCamera != null && m_srCamera.Rotator != null)
            {
                Vector3 flatVector = new Vector3(m_followTarget.transform.forward.x, 0f, m_followTarget.transform.forward.z);
                m_srCamera.LookAt(m_srCamera.Rotator.transform.position + flatVector);
            }
        }

        /// <summary>
        /// Applies rotate input to the rotator: yaw is added without limit and pitch goes through
        /// RoatateAngleLimit. With the terrain constraint on, ground below the camera changes what
        /// vertical input does. It then pulls the slider in instead of pitching, and at the limits
        /// the camera object itself tilts within [-45, 0].
        /// </summary>
        private void CameraRotate()
        {
            if (m_srCamera != null && m_srCamera.Slider != null)
            {
                // For each direction, the first axis in the list with a non-zero value is used,
                // and if all are 0 the result is 0. Example: axes ("Mouse X", "Joy X") with the
                // mouse at 0 and the joystick at 0.5 give 0.5.
                float axisH = 0;
                for (int i = 0; i < m_hRotateAxes.Length; i++)
                {
                    axisH = SRVLInputManager.GetAxis(m_hRotateAxes[i], m_responChainID);

                    if (axisH != 0)
                    {
                        break;
                    }
                }

                float axisV = 0;
                for (int i = 0; i < m_vRotateAxes.Length; i++)
                {
                    axisV = SRVLInputManager.GetAxis(m_vRotateAxes[i], m_responChainID);

                    if (axisV != 0)
                    {
                        break;
                    }
                }

                float x;
                float y;
                
                x = m_srCamera.Rotator.transform.localEulerAngles.x;
                // Yaw is not clamped; localEulerAngles returns it within [0, 360) on the next
                // read.
                y = m_srCamera.Rotator.transform.localEulerAngles.y + axisH * m_rotateSpeed;

                if (m_enableTerrainConstraint)
                {
                    Ray ray = new Ray(m_srCamera.CameraGameObject.transform.position, Vector3.down);
                    RaycastHit hit;
                    // When nothing lies within ResponseHeight the hit stays default and its
                    // collider is null, which is all the checks below rely on.
                    Physics.Raycast(ray, out hit, m_responseHeight);

                    // No ground close by, or input in the negative direction: the constraint is
                    // released.
                    if (hit.collider == null || axisV < 0)
                    {
                        m_blConstrainted = false;
                        // If the camera object has no pitch of its own, the rotator pitches
                        // normally. Otherwise negative input first brings the camera object back
                        // toward 0. Example: camera x reads 330, axisV is -1 and RotateSpeed is 2,
                        // so RoatateAngleLimit gives 332, maps it to -28 and keeps -28 within
                        // [-45, 0].
                        if (m_srCamera.CameraGameObject.transform.localEulerAngles.x == 0)
                        {
                            x = RoatateAngleLimit(axisV, m_elevation, m_depression, m_srCamera.Rotator.transform.localEulerAngles.x, m_rotateSpeed);
                        }
                        else
                        {
                            if (axisV < 0)
                            {
                                var rotationX = RoatateAngleLimit(axisV, -45f, 0f, m_srCamera.CameraGameObject.transform.localEulerAngles.x, m_rotateSpeed);
                                m_srCamera.CameraGameObject.transform.localEulerAngles = new Vector3(rotationX, 0, 0);
                            }
                        }


                    }
                    else if (hit.collider != null && axisV > 0)
                    {
                        // Ground hit with positive input: the first such frame records the current
                        // slider distance so it can be restored later.
                        if (!m_blConstrainted)
                        {
                            m_blConstrainted = true;
                            m_preResponseRadius = Mathf.Abs(m_srCamera?.Slider?.transform.localPosition.z ?? 0);
                        }
                        // While the slider is farther out than MinZoomDistance, the input moves
                        // the camera in by MoveSpeed along the slider's own forward instead of
                        // pitching. Once the slider is at the minimum, pitch may change again, but
                        // only within [0, Depression].
                        if (Mathf.Abs(m_srCamera.Slider.transform.localPosition.z) > m_minZoomDistance)
                        {
                            m_srCamera.Slider.transform.Translate(Vector3.forward * m_moveSpeed);
                        }
                        else
                        {
                            x = RoatateAngleLimit(axisV, 0, m_depression, m_srCamera.Rotator.transform.localEulerAngles.x, m_rotateSpeed);

                        }
                    }

                    // Negative input pushes the slider back out by MoveSpeed per frame until it
                    // reaches the recorded distance. The last step can pass that distance by up to
                    // MoveSpeed.
                    if (axisV < 0 && m_preResponseRadius > Mathf.Abs(m_srCamera.Slider.transform.localPosition.z))
                    {
                        m_srCamera.Slider.transform.Translate(Vector3.back * m_moveSpeed);
                    }
                }
                else
                {
                    x = RoatateAngleLimit(axisV, m_elevation, m_depression, m_srCamera.Rotator.transform.localEulerAngles.x, m_rotateSpeed);

                }
                // At the nearest zoom with the rotator level, further positive input tilts the
                // camera object itself within [-45, 0]. These are exact float comparisons; the
                // clamps in CameraZoom and above are what produce exactly -MinZoomDistance and 0.
                if (m_srCamera.Slider.transform.localPosition.z == -m_minZoomDistance && m_srCamera.Rotator.transform.localEulerAngles.x == 0f && axisV > 0)
                {
                    var rotationX = RoatateAngleLimit(axisV, -45f, 0f, m_srCamera.CameraGameObject.transform.localEulerAngles.x, m_rotateSpeed);
                    m_srCamera.CameraGameObject.transform.localEulerAngles = new Vector3(rotationX, 0, 0);
                }

                // Pitch and yaw are written together and roll is kept.
                m_srCamera.Rotator.transform.localEulerAngles = new Vector3(x, y, m_srCamera.Rotator.transform.localEulerAngles.z);

            }
        }

        /// <summary>
        /// Moves the rig root in its own space: the vertical axis along its forward and the
        /// horizontal axis along its right. At full input that is MoveSpeed units per frame, with
        /// no frame-time scaling. The first non-zero axis in each list is used.
        /// </summary>
        private void CameraMove()
        {
            if (m_srCamera != null && m_srCamera.Root != null)
            {
                float axisH = 0;
                for (int i = 0; i < m_hMoveAxes.Length; i++)
                {
                    axisH = SRVLInputManager.GetAxis(m_hMoveAxes[i], m_responChainID);

                    if (axisH != 0)
                    {
                        break;
                    }
                }

                float axisV = 0;
                for (int i = 0; i < m_vMoveAxes.Length; i++)
                {
                    axisV = SRVLInputManager.GetAxis(m_vMoveAxes[i], m_responChainID);

                    if (axisV != 0)
                    {
                        break;
                    }
                }
                m_srCamera.Root.transform.Translate(Vector3.forward * axisV * m_moveSpeed);
                m_srCamera.Root.transform.Translate(Vector3.right * axisH * m_moveSpeed);
            }
        }

        /// <summary>
        /// Zoom with inertia. A non-zero axis sets the speed, the slider z moves by speed times
        /// ZoomSpeed, and the speed then decays toward 0 by ZoomRub. Example with ZoomSpeed 1 and
        /// ZoomRub 0.02: one scroll of 0.1 moves z by 0.1, then by about 0.08, 0.06 and 0.04 in
        /// later frames, until the speed falls under 0.02 and snaps to 0.
        /// </summary>
        private void CameraZoom()
        {
            if (m_srCamera != null && m_srCamera.Slider != null)
            {
                float axisV = 0;
                for (int i = 0; i < m_zoomAxes.Length; i++)
                {
                    axisV = SRVLInputManager.GetAxis(m_zoomAxes[i], m_responChainID);

                    if (axisV != 0)
                    {
                        break;
                    }
                }

                if (axisV != 0)
                {
                    m_curZoomSpeed = axisV;
                }
                // Slider z is negative, so the distance from the rotator is -z, and a positive
                // axis brings the camera closer.
                float z = Mathf.Clamp(m_srCamera.Slider.transform.localPosition.z + m_curZoomSpeed * m_zoomSpeed, -m_maxZoomDistance, -m_minZoomDistance);

                m_srCamera.Slider.transform.localPosition = new Vector3(m_srCamera.Slider.transform.localPosition.x, m_srCamera.Slider.transform.localPosition.y, z);

                // Values strictly between -ZoomRub and ZoomRub snap to 0, so the decay cannot
                // overshoot past 0.
                if (m_curZoomSpeed < m_zoomRub && m_curZoomSpeed > -m_zoomRub)
                {
                    m_curZoomSpeed = 0;
                }
                else if (m_curZoomSpeed >= m_zoomRub)
                {
                    m_curZoomSpeed -= m_zoomRub;
                }
                else
                {
                    m_curZoomSpeed += m_zoomRub;
                }

                // While zoom is still gliding with the terrain constraint on, the current distance
                // becomes the one CameraRotate restores after terrain pushes the camera in.
                if (m_enableTerrainConstraint && m_curZoomSpeed != 0 && m_srCamera != null && m_srCamera.Slider != null)
                    m_preResponseRadius = Mathf.Abs(m_srCamera.Slider.transform.localPosition.z);
            }
        }

        /// <summary>
        /// 摄像机旋转的角度限制检查.
        /// </summary>
        /// <returns>The rotate angle check.</returns>
        /// <param name="fEle">F ele.</param>
        /// <param name="fDep">F dep.</param>
        private float RoatateAngleLimit(float axisValue, float fEle, float fDep, float curValue, float rotateSpeed)
        {
            // Subtracts the input from the current angle, maps the result into [-180, 180] and
            // clamps it to [fEle, fDep]. The mapping matters because localEulerAngles reads 0 to
            // 360. Example: current 350, input 0.5 and speed 2 give 349, then -11, which lies
            // inside the default [-90, 90]; left unmapped, 349 would clamp to 90.
            float angle = curValue - axisValue * rotateSpeed;

            // C# % keeps the sign of the left operand, so -200 stays -200 here and becomes 160
            // below.
            angle = angle % 360;
            if (angle > 180 && angle < 360f)
            {
                angle -= 360.0f;
            }
            else if (angle < -180f && angle > -360f)
            {
                angle = 360.0f + angle;
            }
            return Mathf.Clamp(angle, fEle, fDep);
        }

        /// <summary>
        /// 获取生效的轴名称
        /// </summary>
        /// <param name="axesName">预生效轴名称数组</param>
        /// <returns>生效轴名称数组</returns>
        private List<string> GetTakeEffectAxes(params string[] axesName)
        {
            // Each requested name is searched for among the configured axes. A match is added only
            // once, so duplicates collapse, and an error is logged when the last config is reached
            // without a match. With no configured axes at all, every name is dropped without a
            // log.
            List<SRAxisInput> allAxesConfig = SRVLInputManager.GetAllAxesConfigs();

            List<string> takeEffectAxesName = new List<string>();
            for (int iAxesName = 0; iAxesName < axesName.Length; iAxesName++)
            {
                for (int iAxesConfigs = 0; iAxesConfigs < allAxesConfig.Count; iAxesConfigs++)
                {
                    if (allAxesConfig[iAxesConfigs].AxesName == axesName[iAxesName])
                    {
                        if (takeEffectAxesName.Contains(axesName[iAxesName]))
                        {
                            break;
                        }
                        else
                        {
                            takeEffectAxesName.Add(axesName[iAxesName]);
                            break;
                        }
                    }
                    else
                    {
                        if (iAxesConfigs == allAxesConfig.Count - 1 && allAxesConfig[iAxesConfigs].AxesName != axesName[iAxesName])
                        {
                            Debug.LogError("轴名称：" + axesName[iAxesName] + "不存在，该轴设置失败。");
                        }
                    }
                }
            }
            return takeEffectAxesName;
        }
        #endregion PrivateMethod
    }
}
