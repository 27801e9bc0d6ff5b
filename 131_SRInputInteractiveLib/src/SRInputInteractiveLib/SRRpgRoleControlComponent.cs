/*
 * Drives a role object from input axes every frame. OnUpdate reads the move axes, or
 * head-mounted-display movement, and passes a clamped direction plus an action name to the role's
 * CtrlMove; it can also drag the role along its right and forward directions. OnLateUpdate then
 * makes the role follow a camera's or GameObject's position and yaw, and turns it by the rotate
 * axis. SetControlObject must run first: every per-frame step is skipped while no initialized role
 * is set, and it fixes the response-chain ID that all axis reads pass to the axis manager. The
 * move/follow and rotate/follow property pairs switch each other off when one is turned on, and
 * the VR path splits the camera's local-position change between calls into sideways and forward
 * parts by angle.
 */
using System;
using UnityEngine;
using SRInputEventSystemLib;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using Autofac;


namespace SRInputInteractiveLib
{
    [RegisterAttribute(Singleton =false)]
    [RegisterAttribute(typeof(ISRRpgRoleControl), "SRUnityInput")]
    [RegisterAttribute(typeof(ISRRpgRoleControl), "BraribexViveInput")]
    internal class SRRpgRoleControlComponent : SRInteractiveComponent,  ISRRpgRoleControl, ISRPerformance, ISREventUpdateHandler, ISREventLateUpdateHandler, ISREventFixedUpdateHandler
    {
        /// <summary>
        /// Dead zone for head movement: a sideways or forward part of the camera's per-call
        /// local-position change must exceed 0.003, or the VR axis reads 0.
        /// </summary>
        private const float VRCAMERASENSITIVE = 0.003f;
        /// <summary>
        /// Multiplier that turns that part into an axis value. 0.002 becomes 2.0, which
        /// GetKeyboardHVValue then clamps to 1.0, so any part of 0.001 or more already gives full
        /// input.
        /// </summary>
        private const float SENSITIVE = 1000f;

        /// <summary>
        /// Both start true while the follow flags start false. The paired property setters stop a
        /// flag and its follow counterpart from both being turned on through them.
        /// </summary>
        private bool   m_enableMove   = true;
        private bool   m_enableRotate = true;

        private ISRRpgRole      m_srRpg;
        /// <summary>
        /// Camera source for following, VR axes and drag scaling. The two SetFollowTarget overloads
        /// clear this or m_followTarget when setting the other.
        /// </summary>
        private SRInputDeviceLib.IMinoLixMainInput m_srCamera;

        private GameObject m_followTarget;
        private bool       m_followPosition;
        private bool       m_followRotation;
        private Vector3    m_followOffest;
        private float      m_folloWSensitive;

        /// <summary>
        /// Set by Init and cleared by Reset and Destroy. It is only reported through IsInitFinish;
        /// the update handlers check the role's own IsInitFinish instead.
        /// </summary>
        private bool m_isInitFinish;

        /// <summary>
        /// Passed unchanged to the role's CtrlMove each frame; Reset restores 0.1.
        /// </summary>
        private float m_moveSpeed   = 0.1f;
        /// <summary>
        /// Degrees of turn per unit of rotate-axis input per late update: a Mouse X value of 2 with
        /// speed 1 turns the role 2 degrees.
        /// </summary>
        private float m_rotateSpeed = 1f;

        /// <summary>
        /// Axis-name lists are tried in order and the first non-zero reading wins. So {
        /// "Horizontal", "VrHmd X" } falls back to head movement only while the keyboard axis reads
        /// 0.
        /// </summary>
        private string[] m_hMoveAxes   = new string[] { "Horizontal" };
        private string[] m_vMoveAxes   = new string[] { "Vertical" };
        private string[] m_hRotateAxes = new string[] { "Mouse X" };

        private string[] m_hDragMoveAxes = new string[] { "Mouse X" };
        private string[] m_vDragMoveAxes = new string[] { "Mouse Y" };

        /// <summary>
        /// Invoked once per OnUpdate with the move action name, "IDLE" included, while a role is
        /// set and movement is enabled.
        /// </summary>
        private Action<String, ISRRpgRoleControl> m_moveCallback;
        private Action<bool>          m_initFinishCallback;

        /// <summary>
        /// Response-chain ID of the role's GameObject, passed to every axis read; -1 until
        /// SetControlObject runs and again after Reset.
        /// </summary>
        private int m_responChainID = -1;

        /// <summary>
        /// Camera local position saved at the end of each GetKeyboardHVValue call. Null means there
        /// is no baseline yet, which makes the first VR axis read return 0.
        /// </summary>
        private Vector3? m_lastCameraPos;
        /// <summary>
        /// Last computed VR axis values, already scaled by SENSITIVE.
        /// </summary>
        private float _fHAxisValue;
        private float _fVAxisValue;


        /// <summary>
        /// Turning this on turns EnableMove off so input does not fight the follow. Turning it off
        /// does not re-enable movement.
        /// </summary>
        public bool FollowPosition
        {
            get
            {
                return m_followPosition;
            }

            set
            {
                m_followPosition = value;
                if (value)
                {
                    m_enableMove = !value;
                }
            }
        }
        private Vector3 m_curCameraPos = Vector3.zero;
        /// <summary>
        /// Forwards the value to the current role, so a role must be set before writing it.
        /// SetControlObject also copies the stored value onto each newly set role.
        /// </summary>
        public bool EnableGravity {
            get {
                return m_bGravity;
            }

            set {
                m_bGravity = value;
                m_srRpg.EnableGravity = value;
            }
        }
        private bool m_DragMove = false;

        /// <summary>
        /// When true, OnUpdate also translates the role by the Mouse X / Mouse Y drag axes, which
        /// needs a camera set through SetFollowTarget(IMinoLixMainInput).
        /// </summary>
        public bool DragMove {
            get {
                return m_DragMove;
            }

            set {
                m_DragMove = value;
            }
        }

        /// <summary>
        /// Same pairing as FollowPosition, against EnableRotate.
        /// </summary>
        public bool FollowRotation {
            get
            {
                return m_followRotation;
            }

            set
            {
                m_followRotation = value;
                if (value)
                {
                    m_enableRotate = !value;
                }
            }
        }


        /// <summary>
        /// Turning this on stops position following. Turning it off leaves following off as well,
        /// so the role stays put unless FollowPosition is set.
        /// </summary>
        public bool EnableMove
        {
            get
            {
                return m_enableMove;
            }

            set
            {
                m_enableMove = value;
                if (value)
                {
                    m_followPosition = !value;
                }
            }
        }

        /// <summary>
        /// Turning this on stops rotation following; turning it off does not restore it.
        /// </summary>
        public bool EnableRotate
        {
            get
            {
                return m_enableRotate;
            }

            set
            {
                m_enableRotate = value;
                if (value)
                {
                    m_followRotation = !value;
                }
            }
        }

        public bool IsInitFinish
        {
            get
            {
                return m_isInitFinish;
            }
        }

        public float MoveSpeed
        {
            get
            {
                return m_moveSpeed;
            }

            set
            {
                m_moveSpeed = value;
            }
        }

        public float RotateSpeed
        {
            get
            {
                return m_rotateSpeed;
            }

            set
            {
                m_rotateSpeed = value;
            }
        }

        public Vector3 FollowOffest
        {
            get
            {
                return m_followOffest;
            }

            set
            {
                m_followOffest = value;
            }
        }

        public float FollowSensitive
        {
            get
            {
                return m_folloWSensitive;
            }

            set
            {
                m_folloWSensitive = value;
            }
        }

        public ISRRpgRole RpgRole
        {
            get
            {
                return m_srRpg;
            }
        }

        public Action<string, ISRRpgRoleControl> MoveCallback
        {
            get
            {
                return m_moveCallback;
            }

            set
            {
                m_moveCallback = value;
            }
        }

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
        /// Completes synchronously. It marks the control initialized, reports true to the callback
        /// if one is given, and returns true.
        /// </summary>
        public bool Init(Action<bool> callback = null)
        {
            m_isInitFinish = true;
    

            if (callback != null)
            {
                callback(m_isInitFinish);
            }

            return m_isInitFinish;
        }

        /// <summary>
        /// Starts the base update loop, then initializes with InitFinishCallback. That callback
        /// must be assigned before this runs in order to be called.
        /// </summary>
        override public void Init()
        {
            base.StartUpdate(1);
            Init(m_initFinishCallback);         
        }

        override public void Destroy()
        {

        }

        /// <summary>
        /// Returns false without changes for a null role or for the role already controlled.
        /// Otherwise it optionally destroys the previous role, applies the stored gravity setting,
        /// and looks up the response-chain ID of the new role's GameObject for later axis reads.
        /// </summary>
        public bool SetControlObject(ISRRpgRole rpg, Action<bool> callback = null, bool isDestroyPrev = false)
        {
            if (rpg == null)
            {
                return false;
            }

            if (m_srRpg == rpg)
            {
                return false;
            }

            if (isDestroyPrev)
            {
                m_srRpg?.Destroy(true);
            }

                m_srRpg                  = rpg;
                // Pushes m_bGravity onto the new role so the EnableGravity setting survives
                // switching roles.
                m_srRpg.EnableGravity    = m_srRpg.EnableGravity = m_bGravity;
                m_responChainID          = SREventFacade.responChainManager.GetResponChainByGameObejct(rpg.RPGObject);

            return true;
        }

        /// <summary>
        /// Following a plain GameObject clears any camera, so position and rotation following use
        /// its transform. A null argument returns false and keeps the old target.
        /// </summary>
        public bool SetFollowTarget(GameObject cameraObj)
        {
            if (cameraObj == null)
            {
                return false;
            }
            m_followTarget = cameraObj;
            m_srCamera     = null;

            return true;
        }

        /// <summary>
        /// Following a camera clears any GameObject target; the camera also becomes the source for
        /// VR head axes and drag scaling.
        /// </summary>
        public bool SetFollowTarget(SRInputDeviceLib.IMinoLixMainInput camera)
        {
            if (camera == null)
            {
                return false;
            }
            m_srCamera     = camera;
            m_followTarget = null;

            return true;
        }
        /// <summary>
        /// Replaces the list outright, and order matters because the first non-zero axis is used.
        /// Always returns true.
        /// </summary>
        public bool SetHMoveAxis(params string[] axesName)
        {
            m_hMoveAxes = axesName;
            return true;
        }

        public bool SetVMoveAxis(params string[] axesName)
        {
            m_vMoveAxes = axesName;
            return true;
        }

        public bool SetHRotateAxis(params string[] axesName)
        {
            m_hRotateAxes = axesName;
            return true;
        }
        #region 事件
        /// <summary>
        /// Applies position and rotation following first, then manual rotation. All of it is
        /// skipped until a role is set and reports itself initialized.
        /// </summary>
        public void OnLateUpdate()
        {

            if (m_srRpg != null && m_srRpg.RPGObject != null && m_srRpg.IsInitFinish)
            {
                if (m_followPosition)
                {
                    TODOFollowPostion();
                }

                if (m_followRotation)
                {
                    TODOFollowRotation();
                }

                if (m_enableRotate)
                {
                    float lHRotateValue = 0.0f;

                    // First non-zero rotate axis wins. If all read 0, RoleRoate is still called
                    // and turns by 0 degrees.
                    for (int i = 0; i < m_hRotateAxes.Length; i++)
                    {
                        lHRotateValue = SREventFacade.axisManager.GetAxis(m_hRotateAxes[i], m_responChainID);
                        if (lHRotateValue != 0.0f)
                        {
                            break;
                        }
                    }

                    RoleRoate(lHRotateValue);
                }
            }
        }

        /// <summary>
        /// Classifies by sign only, ignoring magnitude: h = 0.5, v = -0.2 gives "RIGHTBACK", and h
        /// = 0, v = 0.01 gives "FORWARD". A NaN in either input fails every comparison and falls
        /// through to the final "IDLE".
        /// </summary>
        public string GetMoveAction(float h, float v)
        {

            if (h == 0.0f && v == 0.0f)
            {

                return "IDLE";
            }
            else if (h == 0.0f && v > 0.0f)
            {
                return "FORWARD";
            }
            else if (h == 0.0f && v < 0.0f)
            {
                return "BACK";
            }
            else if (h > 0.0f && v == 0.0f)
            {
                return "RIGHT";
            }
            else if (h > 0.0f && v > 0.0f)
            {
                return "RIGHTANDFORWARD";
            }
            else if (h > 0.0f && v < 0.0f)
            {
                return "RIGHTBACK";
            }
            else if (h < 0.0f && v == 0.0f)
            {
                return "LEFT";
            }
            else if (h < 0.0f && v > 0.0f)
            {
                return "LEFTANDFORWARD";
            }
            else if (h < 0.0f && v < 0.0f)
            {
                return "LEFTANDBACK";
            }

            return "IDLE";
        }
        /// <summary>
        /// Runs every frame while a role is set, initialized and movement is enabled. The keyboard
        /// move, and so the move callback, happens even when both axes read 0.
        /// </summary>
        public void OnUpdate()
        {
            if (m_srRpg != null && m_srRpg.RPGObject != null && m_srRpg.IsInitFinish && m_enableMove)
            {

                float lHValue = 0.0f;
                float lVValue = 0.0f;

                GetKeyboardHVValue(out lHValue, out lVValue);

                RoleKeyboardMove(lHValue, lVValue);

                if (m_DragMove)
                {
                    float lVDragMoveValue = 0.0f;
                    float lHDragMoveValue = 0.0f;
                    // Drag distance scales with the absolute z of the camera's GetSlider(true)
                    // vector. For example, axis 0.5, deltaTime 0.02 and z = -3 give 0.5 * 0.02 * 3
                    // = 0.03 units along the role's right direction.
                    float camera = Mathf.Abs(m_srCamera.GetSlider(true).z);
                    for (int i = 0; i < m_hDragMoveAxes.Length; i++)
                    {
                        lHDragMoveValue = SREventFacade.axisManager.GetAxis(m_hDragMoveAxes[i], m_responChainID);
                        if (lHDragMoveValue != 0.0f)
                        {
                            break;
                        }
                    }
                    m_srRpg.Translate(m_srRpg.GetRightDir() * lHDragMoveValue * Time.deltaTime*camera);

                    for (int j = 0; j < m_vDragMoveAxes.Length; j++)
                    {
                        lVDragMoveValue = SREventFacade.axisManager.GetAxis(m_vDragMoveAxes[j], m_responChainID);
                        if (lVDragMoveValue != 0.0f)
                        {
                            break;
                        }
                    }
                    // Vertical drag input moves along the role's forward direction, as a second
                    // translate after the sideways one.
                    m_srRpg.Translate(m_srRpg.GetForwardDir() * lVDragMoveValue  * Time.deltaTime*camera);
                }
            }
        }

        private const string VRHMDAXISXVALUE = "VrHmd X";

        private const string VRHMDAXISYVALUE = "VrHmd Y";
        /// <summary>
        /// Produces horizontal and vertical move inputs in [-1, 1]. The camera's local position is
        /// captured at the start as the current sample and stored at the end as the baseline, so VR
        /// axes measure head movement between consecutive calls.
        /// </summary>
        private void GetKeyboardHVValue(out float hValue, out float vValue)
        {
            if (m_srCamera != null && m_srCamera.CameraGameObject != null)
            {
                m_curCameraPos = m_srCamera.CameraGameObject.transform.localPosition;
            }

            float lHMoveValue = 0.0f;
            float lVMoveValue = 0.0f;

            for (int i = 0; i < m_hMoveAxes.Length; i++)
            {
                // The VR head axis is used only when a camera is set and the platform is not
                // Mouse. On Mouse the value stays 0 for this entry and the loop moves on to the
                // next name.
                if (m_hMoveAxes[i] == VRHMDAXISXVALUE && m_srCamera != null && m_srCamera.CameraGameObject != null)
                {
                    if (SRInputPerformanceLib.SRPerformanceFacade.PerformanceFactoryMgr.CurrentPlatForm !=  PlatFormType.Mouse)
                    {
                        lHMoveValue = GetVrHmdAxisX();
                    }
                }
                else
                {
                    lHMoveValue = SREventFacade.axisManager.GetAxis(m_hMoveAxes[i], m_responChainID);
                }

                if (lHMoveValue != 0.0f)
                {
                    break;
                }
            }

            for (int i = 0; i < m_vMoveAxes.Length; i++)
            {
                if (m_vMoveAxes[i] == VRHMDAXISYVALUE && m_srCamera != null && m_srCamera.CameraGameObject != null)
                {
                    if (SRInputPerformanceLib.SRPerformanceFacade.PerformanceFactoryMgr.CurrentPlatForm != PlatFormType.Mouse)
                    {
                        lVMoveValue = GetVrHmdAxisY();
                    }
                }
                else
                {
                    lVMoveValue = SREventFacade.axisManager.GetAxis(m_vMoveAxes[i], m_responChainID);
                }
                if (lVMoveValue != 0.0f)
                {
                    break;
                }
            }

            // Clamps to [-1, 1]: a scaled head movement of 8.66 becomes 1.0.
            if (lHMoveValue > 1.0f)
            {
                lHMoveValue = 1.0f;
            }
            else if (lHMoveValue < -1.0f)
            {
                lHMoveValue = -1.0f;
            }

            hValue = lHMoveValue;

            if (lVMoveValue > 1.0f)
            {
                lVMoveValue = 1.0f;
            }
            else if (lVMoveValue < -1.0f)
            {
                lVMoveValue = -1.0f;
            }

            vValue = lVMoveValue;

            // The baseline is updated on every call that has a camera, so the next VR read sees
            // only movement since this call.
            if (m_srCamera != null && m_srCamera.CameraGameObject != null)
            {
                m_lastCameraPos = m_srCamera.CameraGameObject.transform.localPosition;
            }
        }

        /// <summary>
        /// Last inputs the role accepted, used to detect a change in input.
        /// </summary>
        private float m_h = 0.0f;
        private float m_v = 0.0f;

        private void RoleKeyboardMove(float h, float v)
        {
            string lAction = GetMoveAction(h, v);
            // lIsMoving means the input changed since the last accepted move, not that it is
            // non-zero. Holding h = 1 steadily gives false after the first accepted frame.
            bool lIsMoving = Mathf.Abs(h - m_h) > Mathf.Epsilon || Mathf.Abs(v - m_v) > Mathf.Epsilon;
            // The stored inputs advance only when CtrlMove reports success, so a rejected move is
            // compared again against the previous accepted values.
            if (m_srRpg.CtrlMove(h, v, lAction, lIsMoving, this.m_moveSpeed))
            {
                m_h = h;
                m_v = v;
            }

            // The callback fires on every call, whether or not CtrlMove succeeded.
            MoveActionCallback(lAction);
        }

        private void RoleRoate(float h)
        {
            if (m_srRpg!=null)
            {
                // Turns about the role's own up axis through its position, so it spins in place by
                // h * RotateSpeed degrees.
                m_srRpg.RPGObject.transform.RotateAround (m_srRpg.RPGObject.transform.position, m_srRpg.RPGObject.transform.up, h * this.m_rotateSpeed);
            }
        }

        private void MoveActionCallback(String Action)
        {
            if (m_moveCallback != null)
            {
                m_moveCallback(Action, this);
            }
        }
        /// <summary>
        /// Gravity setting kept across role changes; off by default.
        /// </summary>
        bool m_bGravity = false;
        public void OnFixedUpdate()
        {
           
        }

        /// <summary>
        /// Returns the control to defaults and detaches role, camera, target and callbacks, always
        /// returning true. Unlike the field initializers, it leaves movement and rotation disabled.
        /// Gravity, drag mode, follow offset and follow sensitivity keep their values.
        /// </summary>
        public bool Reset()
        {
            m_srRpg            = null;
            m_srCamera         = null;
            m_followTarget     = null;
            m_enableMove       = false;
            m_enableRotate     = false;
            m_followPosition   = false;
            m_followRotation   = false;

            m_isInitFinish     = false;
            m_moveSpeed        = 0.1f;
            m_rotateSpeed      = 1.0f;
            m_responChainID    = -1;
            m_moveCallback     = null;
            m_initFinishCallback = null;
            m_hMoveAxes        = new string[] { "Horizontal" };
            m_vMoveAxes        = new string[] { "Vertical" };
            m_hRotateAxes      = new string[] { "Mouse X" };

            return true;
        }

        /// <summary>
        /// Destroys the controlled role and detaches role and camera; the update handlers then do
        /// nothing until SetControlObject supplies a new role. Always returns true.
        /// </summary>
        public bool Destroy(bool isImmediate = false)
        {
            if (m_srRpg != null)
            {
                m_srRpg.Destroy(true);
            }
            m_srRpg        = null;
            m_srCamera     = null;

            m_isInitFinish = false;

            return true;
        }

        /// <summary>
        /// Moves the role to the followed source plus FollowOffest: the camera's GetSlider(false)
        /// point, or the target's world position. If neither or both sources are set, nothing
        /// happens.
        /// </summary>
        private void TODOFollowPostion()
        {
            if (m_srRpg != null && m_followTarget == null && m_srCamera != null)
            {
                m_srRpg.SetPosition (m_srCamera.GetSlider(false) + m_followOffest,  false);
            }
            else if (m_srRpg != null && m_followTarget != null && m_srCamera == null)
            {
                m_srRpg.SetPosition(m_followTarget.transform.position + m_followOffest,  false);
            }
        }

        private void TODOFollowRotation()
        {
            if (m_srRpg != null && m_followTarget == null && m_srCamera != null)
            {
                // Drops the vertical part of the camera's forward so the role only turns about the
                // vertical axis and stays upright.
                Vector3 lvec3Dir = Vector3.ProjectOnPlane(m_srCamera.GetForwardDir(), Vector3.up);
                m_srRpg.LookAt(m_srRpg.GetPosition(false) + lvec3Dir);
            }
            else if (m_srRpg != null && m_followTarget != null && m_srCamera == null)
            {
                // Same flattening for a GameObject target, done by zeroing y.
                Vector3 lvec3Dir = new Vector3(m_followTarget.transform.forward.x, 0.0f, m_followTarget.transform.forward.z);
                m_srRpg.LookAt(m_srRpg.GetPosition(false) + lvec3Dir);
            }
        }
        #endregion

        /// <summary>
        /// The first read with no baseline seeds it with the current sample and returns 0. Later
        /// reads return the sideways part of the head movement times SENSITIVE, so 0.00866 becomes
        /// 8.66.
        /// </summary>
        private float GetVrHmdAxisX()
        {
            if (!m_lastCameraPos.HasValue)
            {
                m_lastCameraPos = m_curCameraPos;
                return 0.0f;
            }

            GetHorizontalDirectData(m_lastCameraPos, m_curCameraPos, m_srCamera.GetForwardDir(), m_srCamera.GetRightDir(), out _fHAxisValue);
            _fHAxisValue *= SENSITIVE;
            return _fHAxisValue;
        }

        /// <summary>
        /// Forward counterpart of GetVrHmdAxisX, positive when the head moves toward the camera's
        /// forward direction.
        /// </summary>
        private float GetVrHmdAxisY()
        {
            if (!m_lastCameraPos.HasValue)
            {
                m_lastCameraPos = m_curCameraPos;
                return 0.0f;
            }

            GetVerticalDirectData(m_lastCameraPos, m_curCameraPos, m_srCamera.GetForwardDir(), m_srCamera.GetRightDir(), out _fVAxisValue);
            _fVAxisValue *= SENSITIVE;
            return _fVAxisValue;
        }

        /// <summary>
        /// Marked Obsolete in favour of GetHorizontalDirectData. It yields a nullable right/left
        /// flag instead of a signed magnitude.
        /// </summary>
        [Obsolete("只获取方向不准确，请使用GetHorizontalDirectData")]
        private void GetRightDirectData(Vector3? prePos, Vector3 curPos, Vector3 curForwardDir,
       Vector3 curRightDir, out bool? blRight)
        {         
                blRight = null;
            Vector3 vPos = prePos.Value;
            Vector3 vDirection = Vector3.Normalize(curPos - vPos);
            float fAngle_Forward = Vector3.Angle(curForwardDir, vDirection);
            float fAngle_Right = Vector3.Angle(curRightDir, vDirection);
            float fDistance = Vector3.Distance(vPos, curPos);
            if (fAngle_Forward > 0 && fAngle_Forward < 90f)
            {
                if (fAngle_Right > 0 && fAngle_Right < 90f)
                {
                    if ((fDistance * Mathf.Sin(fAngle_Forward)) > VRCAMERASENSITIVE)
                    {
                        blRight = true;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180)
                {
                    if ((fDistance * Mathf.Sin(fAngle_Forward)) > VRCAMERASENSITIVE)
                    {
                        blRight = false;
                    }
                }
            }
            else if (fAngle_Forward == 90f)
            {
                if (fAngle_Right == 0f)
                {
                    if (fDistance > VRCAMERASENSITIVE)
                    {
                        blRight = true;
                    }
                }
                else if (fAngle_Right == 180f)
                {
                    if (fDistance > VRCAMERASENSITIVE)
                    {
                        blRight = false;
                    }
                }
            }
            else if (fAngle_Forward > 90f && fAngle_Forward < 180f)
            {
                if (fAngle_Right > 0f && fAngle_Right < 90f)
                {
                    if ((fDistance * Mathf.Sin(180 - fAngle_Forward)) > VRCAMERASENSITIVE)
                    {
                        blRight = true;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180f)
                {
                    if ((fDistance * Mathf.Sin(180 - fAngle_Forward)) > VRCAMERASENSITIVE)
                    {
                        blRight = false;
                    }
                }
            }
         
        }

        /// <summary>
        /// Marked Obsolete in favour of GetVerticalDirectData. It yields a nullable forward/back
        /// flag instead of a signed magnitude.
        /// </summary>
        [Obsolete("只获取方向不准确，请使用GetVerticalDirectData")]
        private void GetForwardDirectData(Vector3? prePos, Vector3 curPos, Vector3 curForwardDir,
       Vector3 curRightDir, out bool? blForward)
        {
            blForward = null;
            Vector3 vPos = prePos.Value;
            Vector3 vDirection = Vector3.Normalize(curPos - vPos);
            float fAngle_Forward = Vector3.Angle(curForwardDir, vDirection);
            float fAngle_Right = Vector3.Angle(curRightDir, vDirection);
            float fDistance = Vector3.Distance(vPos, curPos);
            if (fAngle_Forward == 0)
            {
                if (fDistance > VRCAMERASENSITIVE)
                {
                    blForward = true;
                }
            }
            else if (fAngle_Forward > 0 && fAngle_Forward < 90f)
            {
                if (fAngle_Right > 0 && fAngle_Right < 90f)
                {
                    if ((fDistance * Mathf.Sin(fAngle_Right)) > VRCAMERASENSITIVE)
                    {
                        blForward = true;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180)
                {
                    if ((fDistance * Mathf.Sin(180 - fAngle_Right)) > VRCAMERASENSITIVE)
                    {
                        blForward = true;
                    }
                }
            }
            else if (fAngle_Forward > 90f && fAngle_Forward < 180f)
            {
                if (fAngle_Right > 0f && fAngle_Right < 90f)
                {
                    if ((fDistance * Mathf.Sin(fAngle_Right)) > VRCAMERASENSITIVE)
                    {
                        blForward = false;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180f)
                {
                    if ((fDistance * Mathf.Sin(180f - fAngle_Right)) > VRCAMERASENSITIVE)
                    {
                        blForward = false;
                    }
                }
            }
            else if (fAngle_Forward == 180f)
            {
                if (fDistance > VRCAMERASENSITIVE)
                {
                    blForward = false;
                }
            }
         
        }

        /// <summary>
        /// Finds the sideways part of the move from prePos to curPos; prePos must hold a value. The
        /// angle to forward picks the branch, distance * sin(that angle) gives the size, and the
        /// angle to right gives the sign. Example: distance 0.01, 60 degrees from forward and 30
        /// from right gives 0.01 * sin 60° = 0.00866, positive. Parts at or below
        /// VRCAMERASENSITIVE, pure forward or back moves, and moves exactly 90 degrees from right
        /// all give 0.
        /// </summary>
        private void GetHorizontalDirectData(Vector3? prePos, Vector3 curPos, Vector3 curForwardDir,
      Vector3 curRightDir, out float fvalue)
        {
            fvalue = 0.0f;
            Vector3 vPos = prePos.Value;
            Vector3 vDirection = Vector3.Normalize(curPos - vPos);
            float fAngle_Forward = Vector3.Angle(curForwardDir, vDirection);
            float fAngle_Right = Vector3.Angle(curRightDir, vDirection);
            float fDistance = Vector3.Distance(vPos, curPos);
            if (fAngle_Forward > 0 && fAngle_Forward < 90f)
            {
                if (fAngle_Right > 0 && fAngle_Right < 90f)
                {
                    float fvalue_1 = (fDistance * Mathf.Sin(fAngle_Forward * Mathf.Deg2Rad));
                    if (fvalue_1 > VRCAMERASENSITIVE)
                    {
                        fvalue = fvalue_1;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180)
                {
                    float fvalue_2 = (fDistance * Mathf.Sin(fAngle_Forward * Mathf.Deg2Rad));
                    if (fvalue_2 > VRCAMERASENSITIVE)
                    {
                        fvalue = -fvalue_2;
                    }
                }
            }
            else if (fAngle_Forward == 90f)
            {
                // A move exactly perpendicular to forward is all sideways, so the full distance is
                // used.
                if (fAngle_Right == 0f)
                {
                    if (fDistance > VRCAMERASENSITIVE)
                    {
                        fvalue = fDistance;
                    }
                }
                else if (fAngle_Right == 180f)
                {
                    if (fDistance > VRCAMERASENSITIVE)
                    {
                        fvalue = -fDistance;
                    }
                }
            }
            else if (fAngle_Forward > 90f && fAngle_Forward < 180f)
            {
                if (fAngle_Right > 0f && fAngle_Right < 90f)
                {
                    // For backward-leaning moves the supplementary angle gives the same sideways
                    // size, since sin(180° - a) = sin a.
                    float fvalue_3 = (fDistance * Mathf.Sin((180 - fAngle_Forward) * Mathf.Deg2Rad));
                    if (fvalue_3 > VRCAMERASENSITIVE)
                    {                        
                        fvalue = fvalue_3;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180f)
                {
                    float fvalue_4 = (fDistance * Mathf.Sin((180 - fAngle_Forward) * Mathf.Deg2Rad));
                    if (fvalue_4 > VRCAMERASENSITIVE)
                    {
                        fvalue = -fvalue_4;
                    }
                }
            }         
        }

        /// <summary>
        /// Finds the forward part of the same move. Its size is distance * sin(angle to right), and
        /// its sign depends on whether the angle to forward is below or above 90 degrees. Example:
        /// distance 0.01, 30 degrees from forward and 60 from right gives 0.01 * sin 60° = 0.00866,
        /// positive. Exactly sideways moves and values at or below VRCAMERASENSITIVE give 0.
        /// </summary>
        private void GetVerticalDirectData(Vector3? prePos, Vector3 curPos, Vector3 curForwardDir,
      Vector3 curRightDir, out float fvalue)
        {
            fvalue = 0.0f;
            Vector3 vPos = prePos.Value;
            Vector3 vDirection = Vector3.Normalize(curPos - vPos);
            float fAngle_Forward = Vector3.Angle(curForwardDir, vDirection);
            float fAngle_Right = Vector3.Angle(curRightDir, vDirection);
            float fDistance = Vector3.Distance(vPos, curPos);
            // A straight-ahead move uses the whole distance; a move at exactly 180 degrees uses it
            // negated.
            if (fAngle_Forward == 0)
            {
                if (fDistance > VRCAMERASENSITIVE)
                {
                    fvalue = fDistance;
                }
            }
            else if (fAngle_Forward > 0 && fAngle_Forward < 90f)
            {
                if (fAngle_Right > 0 && fAngle_Right < 90f)
                {
                    float fvalue_1 = (fDistance * Mathf.Sin(fAngle_Right * Mathf.Deg2Rad));
                    if (fvalue_1 > VRCAMERASENSITIVE)
                    {                        
                        fvalue = fvalue_1;
                    }

                }
                else if (fAngle_Right > 90f && fAngle_Right < 180)
                {
                    float fvalue_2 = ((fDistance * Mathf.Sin((180 - fAngle_Right) * Mathf.Deg2Rad)));
                    if (fvalue_2 > VRCAMERASENSITIVE)
                    {                        
                        fvalue = fvalue_2;
                    }
                }
            }
            else if (fAngle_Forward > 90f && fAngle_Forward < 180f)
            {
                if (fAngle_Right > 0f && fAngle_Right < 90f)
                {
                    float fvalue_1 = (fDistance * Mathf.Sin(fAngle_Right * Mathf.Deg2Rad));
                    if (fvalue_1 > VRCAMERASENSITIVE)
                    {
                        fvalue = -fvalue_1;
                    }
                }
                else if (fAngle_Right > 90f && fAngle_Right < 180f)
                {
                    float fvalue_2 = ((fDistance * Mathf.Sin((180f - fAngle_Right) * Mathf.Deg2Rad)));
                    if (fvalue_2 > VRCAMERASENSITIVE)
                    {
                        fvalue = -fvalue_2;
                    }
                }
            }
            else if (fAngle_Forward == 180f)
            {
                if (fDistance > VRCAMERASENSITIVE)
                {
                    fvalue = -fDistance;
                }
            }
        }

    }
}
