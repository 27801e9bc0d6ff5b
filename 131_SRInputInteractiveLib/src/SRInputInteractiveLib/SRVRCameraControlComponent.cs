/*
 * Drives a VR camera, held as an IMinoLixMainInput, from per-tick update callbacks, and is
 * registered as the "VR" implementation of ISRCameraControl. Init starts updates and reports
 * completion. SetControlObject binds the camera, either by handing a GameObject to the shared
 * device input or by taking an input instance directly. SetFollowTarget picks one of two mutually
 * exclusive follow sources: a GameObject or an RPG role. Each OnUpdate runs in order: pitch
 * clamping, rotation follow, position follow, then axis locking. GetDataToBeMigrate and
 * MigrateData carry the whole state to another instance, and Reset restores the field defaults.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using Autofac;
namespace SRInputInteractiveLib
{
  /// <summary>
  /// 相机控制器
  /// </summary>
  [RegisterAttribute(typeof(ISRCameraControl), "VR")]
  class SRVRCameraControlComponent : SRInteractiveComponent, ISRCameraControl, ISRPerformance, ISREventUpdateHandler, ISREventFixedUpdateHandler, ISREventLateUpdateHandler
  {
    /// <summary>
    /// 内置相机
    /// </summary>
    private IMinoLixMainInput m_srCamera;
    /// <summary>
    /// 是否开启移动
    /// </summary>
    private bool m_enableMove = false;
    /// <summary>
    /// 是否开启旋转
    /// </summary>
    private bool m_enableRoate = false;
    /// <summary>
    /// 跟随物体
    /// </summary>
    private GameObject m_followTarget = null;
    /// <summary>
    /// Rpg相机
    /// </summary>
    private ISRRpgRole m_srRpg = null;
    /// <summary>
    /// 是否跟随位置
    /// </summary>
    private bool m_followPosition = false;
    /// <summary>
    /// 是否跟随朝向
    /// </summary>
    private bool m_followRotation = false;
    /// <summary>
    /// 结果锁定模式
    /// </summary>    
    private SRPositionLockMode m_cameraPositionLockMode = SRPositionLockMode.NONE;
    /// <summary>
    /// 初始化完成回调
    /// </summary>
    private System.Action<bool> m_initFinishCallback = null;
    /// <summary>
    /// 初始化是否完成
    /// </summary>
    private bool m_isInitFinish = false;
    /// <summary>
    /// 开启视角限制(暂时)
    /// </summary>
    private bool m_enableLimitView = false;
    /// <summary>
    /// 视角上下限
    /// </summary>
    private float m_depression = 45;
    /// <summary>
    /// 视角上下限
    /// </summary>
    private float m_elevation = 45;
    /// <summary>
    /// 移动灵敏度
    /// </summary>
    private float m_moveSensitivity = 0.001f;
    /// <summary>
    /// 跟随物体的偏移
    /// </summary>
    private float m_offsetDistance = 0f;
    /// <summary>
    /// 水平运动轴
    /// </summary>
    private string[] m_hMoveAxes = new string[] { "Horizontal" };
    /// <summary>
    /// 垂直运动轴
    /// </summary>
    private string[] m_vMoveAxes = new string[] { "Vertical" };
    /// <summary>
    /// 水平旋转轴
    /// </summary>
    private string[] m_hRotateAxes = new string[] { "Mouse X" };
    /// <summary>
    /// 垂直旋转轴
    /// </summary>
    private string[] m_vRotateAxes = new string[] { "Mouse Y" };
    /// <summary>
    /// 缩放轴
    /// </summary>
    private string[] m_zoomAxes = new string[] { "Mouse ScrollWheel" };
    /// <summary>
    /// 移动速度
    /// </summary>
    private float m_moveSpeed = 1f;
    /// <summary>
    /// 跟随的偏移量
    /// </summary>
    private Vector3 m_followOffest = Vector3.zero;
    /// <summary>
    /// 摄像机移动回调 参数1 为要移动的轴名称   参数2 为当前移动改变的值
    /// </summary>
    private System.Action<string, ISRCameraControl> m_moveCallback = null;

    #region implement ISRCameraControl

    /// <summary>
    /// 在启动时是否开启移动
    /// </summary>
    public bool EnableMove { get => m_enableMove; set => m_enableMove = value; }
    /// <summary>
    /// 在启动时是否开启旋转
    /// </summary>
    public bool EnableRotate { get => m_enableRoate; set => m_enableRoate = value; }

    /// <summary>
    /// 是否跟随位置
    /// </summary>
    public bool FollowPosition { get => m_followPosition; set => m_followPosition = value; }
    /// <summary>
    /// 跟随物体的朝向
    /// </summary>
    public bool FollowRotation { get => m_followRotation; set => m_followRotation = value; }
    /// <summary>
    /// 跟随相机位置锁定
    /// </summary>
    public SRPositionLockMode CameraPositionLockMode
    {
      get => m_cameraPositionLockMode;
      set => m_cameraPositionLockMode = value;
    }

    /// <summary>
    /// 跟随移动的速度
    /// </summary>
    public float RotateSpeed { get; set; }

    /// <summary>
    /// 键盘控制移动的速度
    /// </summary>
    public float MoveSpeed { get; set; }
    /// <summary>
    /// 根据鼠标移动距离移动速度
    /// </summary>
    public float MoveSensitivity { get => m_moveSensitivity; set => m_moveSensitivity = value; }
    /// <summary>
    /// 开启缩放
    /// </summary>
    public bool EnableZoom { get; set; }
    /// <summary>
    /// 缩放的速度
    /// </summary>
    public float ZoomSpeed { get; set; }
    /// <summary>
    /// 相机仰角
    /// </summary>
    public float Depression { get => m_depression; set => m_depression = value; }
    /// <summary>
    /// 相机俯角
    /// </summary>
    public float Elevation { get => m_elevation; set => m_elevation = value; }
    /// <summary>
    /// 缩放目标物体
    /// </summary>
    public GameObject AimZoomObject { get; set; }
    /// <summary>
    /// 最小缩放距离
    /// </summary>
    public float MinZoomDistance { get; set; }
    /// <summary>
    /// 最大缩放距离
    /// </summary>
    public float MaxZoomDistance { get; set; }
    /// <summary>
    /// 相机轴向遮挡位置回弹速率
    /// </summary>
    public float ZoomRub { get; set; }
    /// <summary>
    /// 相机是否开启物理遮挡
    /// </summary>
    public bool EnableTerrainConstraint { get; set; }
    /// <summary>
    /// 终端物理最小强度
    /// </summary>
    public float ResponseHeight { get; set; }
    /// <summary>
    /// 相机跟随灵敏度
    /// </summary>
    public float FollowSensitive { get; set; }

    /// <summary>
    /// 相机实例
    /// </summary>
    public SRInputDeviceLib.IMinoLixMainInput SRCamera { get => m_srCamera; }
    /// <summary>
    /// 相机是否初始化完毕
    /// </summary>
    public bool IsInitFinish { get => m_srCamera != null; }
    /// <summary>
    /// 初始化相机动作回调
    /// </summary>
    public Action<bool> InitFinishCallback { get => m_initFinishCallback; set => m_initFinishCallback = value; }
    /// <summary>
    /// 相机当前偏移
    /// </summary>
    public Action<string, ISRCameraControl> MoveCallback { get => m_moveCallback; set => m_moveCallback = value; }
    /// <summary>
    /// 相机跟随的偏移量
    /// </summary>
    public Vector3 FollowOffest
    {
      get => m_followOffest;
      set
      {
        m_followOffest = value;
        var tempVec3 = new Vector3(m_followOffest.x, 0, m_followOffest.z);
        var dis = Vector3.Distance(tempVec3, Vector3.zero);
        if (m_followOffest.z < 0)
        {
          m_offsetDistance = -dis;
        }
        else
        {
          m_offsetDistance = dis;
        }
      }
    }

    /// <summary>
    /// 是否开启相机视角限制
    /// </summary>
    public bool EnableLimitView { get => m_enableLimitView; set => m_enableLimitView = value; }
    #endregion

    #region implement ISRInteractive

    /// <summary>
    /// 组件初始化
    /// </summary>
    public override void Init()
    {
      // Updates are started before the completion callback fires, so any handler invoked from Init
      // sees a component already registered for ticks.
      StartUpdate(-1);
      // Init reports through whatever m_initFinishCallback holds at this moment, so
      // InitFinishCallback must be assigned before Init() to receive the notification.
      Init(m_initFinishCallback);
    }

    /// <summary>
    /// 初始化相机组件
    /// </summary>
    /// <param name="callback">回调，相机是否初始化成功</param>
    /// <returns></returns>
    public bool Init(Action<bool> callback = null)
    {
      // No work is done here beyond setting the flag and reporting true. This does not depend on a
      // camera being bound. IsInitFinish reads m_srCamera rather than this flag, so it stays false
      // until SetControlObject succeeds.
      m_isInitFinish = true;
      if (null != callback) { callback.Invoke(m_isInitFinish); }
      return m_isInitFinish;
    }
    /// <summary>
    /// 设置相机理论位置
    /// </summary>
    /// <param name="pos">位置</param>
    public bool SetCameraTheoryPosition(Vector3 pos)
    {
      // Returns false and does nothing until a camera has been bound through SetControlObject or
      // MigrateData.
      if (null != m_srCamera)
      {
        m_srCamera.SetRootPosition(pos, true);
        return true;
      }

      return false;
    }
    /// <summary>
    /// 设置绑定的相机，用于小程序
    /// </summary>
    /// <param name="cameraObject">相机</param>
    /// <param name="callback">回调，相机是否设置成功</param>
    /// <param name="isDestroyPrev">是否销毁之前的相机，默认否</param>
    /// <returns></returns>
    public bool SetControlObject(GameObject cameraObject, Action<bool> callback = null, bool isDestroyPrev = false)
    {
      // A null object fails in the same way through both the callback and the return value, and
      // the current binding is left as it was.
      if (cameraObject == null)
      {
        if (null != callback) { callback.Invoke(false); }
        return false;
      }

      // The old camera is destroyed only when requested and only if it wraps a different object,
      // so rebinding the same GameObject keeps it alive. With nothing bound, the comparison is
      // true but the null-conditional call does nothing.
      if (isDestroyPrev && m_srCamera?.CameraGameObject != cameraObject)
      {
        m_srCamera?.Destroy(true);
      }
      // The object is handed to the shared device input, which the component then controls.
      if (!SRVLInputManager.deviceMainInput.SetCamera(cameraObject))
      {
        if (null != callback) { callback.Invoke(false); }
        return false;
      }
      // On success the component holds the shared SRVLInputManager.deviceMainInput instance
      // itself, not a separate one. If the device input rejects the object, m_srCamera is not
      // changed, even though the previous camera may already have been destroyed above.
      m_srCamera = SRVLInputManager.deviceMainInput;
      if (null != callback) { callback.Invoke(true); }
      return true;
    }
    /// <summary>
    /// 设置绑定的相机
    /// </summary>
    /// <param name="cameraObject">相机</param>
    /// <param name="callback">回调，相机是否设置成功</param>
    /// <param name="isDestroyPrev">是否销毁之前的相机，默认否</param>
    /// <returns></returns>
    public bool SetControlObject(IMinoLixMainInput camera, Action<bool> callback = null, bool isDestroyPrev = false)
    {
      if (camera == null)
      {
        if (null != callback) { callback.Invoke(false); }
        return false;
      }

      //是否摧毁之前的相机
      if (isDestroyPrev && m_srCamera != camera)
      {
        m_srCamera?.Destroy(true);
      }
      // The comparison above is by reference, so passing the already bound instance never destroys
      // it. When isDestroyPrev is false, the old instance is simply dropped without being
      // destroyed.
      m_srCamera = camera;
      if (null != callback) { callback.Invoke(true); }
      return true;
    }
    /// <summary>
    /// 设置要跟随的GameObj模型
    /// 与SetFollowTarget(ISRRpgRole role)只能二选一
    /// </summary>
    /// <param name="roleObject">要跟随的roleObject物体</param>
    public bool SetFollowTarget(GameObject roleObject)
    {
      if(roleObject == null)
      {
        return false;
      }
      // Choosing a GameObject clears the RPG role, because the follow methods act only when
      // exactly one of the two sources is set.
      m_followTarget = roleObject;
      m_srRpg = null;
      return true;
    }
    /// <summary>
    /// 设置要跟随的Rpg相机
    /// 与SetFollowTarget(GameObject roleObject)只能二选一
    /// </summary>
    /// <param name="role">要跟随的Rpg对象</param>
    public bool SetFollowTarget(ISRRpgRole role)
    {
      // A null role is rejected and leaves any existing follow target unchanged.
      if(role == null)
      {
        return false;
      }
      // The role replaces any GameObject target, mirroring the other overload.
      m_srRpg = role;
      m_followTarget = null;
      return true;
    }

    /// <summary>
    /// 设置水平的运动轴
    /// </summary>
    /// <param name="axesName">轴名称</param>
    /// <returns>是否设置成功</returns>
    public bool SetHMoveAxis(params string[] axesName)
    {
      // Calling with no names succeeds and empties the axis list. If every name fails lookup, the
      // call returns false and keeps the old list. If only some names fail, the valid ones replace
      // the list and the rest are dropped. For example, ("Horizontal", "Bogus") stores just
      // "Horizontal" when only that axis is configured.
      var axts = GetTakeEffectAxes(axesName);
      if (axts.Count == 0 && axesName.Length != 0)
      {
        return false;
      }
      m_hMoveAxes = axts.ToArray();
      return true;
    }
    /// <summary>
    /// 设置垂直的运动轴
    /// </summary>
    /// <param name="axesName">轴名称</param>
    /// <returns>是否设置成功</returns>
    public bool SetVMoveAxis(params string[] axesName)
    {
      // Same acceptance rule as SetHMoveAxis, applied to the vertical movement axes.
      var axts = GetTakeEffectAxes(axesName);
      if (axts.Count == 0 && axesName.Length != 0)
      {
        return false;
      }
      m_vMoveAxes = axts.ToArray();
      return true;
    }

    /// <summary>
    /// 设置水平的旋转轴
    /// </summary>
    /// <param name="axesName">轴名称</param>
    /// <returns>是否设置成功</returns>
    public bool SetHRotateAxis(params string[] axesName)
    {
      // Same acceptance rule as SetHMoveAxis, applied to the horizontal rotation axes.
      var axts = GetTakeEffectAxes(axesName);
      if (axts.Count == 0 && axesName.Length != 0)
      {
        return false;
      }
      m_hRotateAxes = axts.ToArray();
      return true;
    }
    /// <summary>
    /// 设置垂直的旋转轴
    /// </summary>
    /// <param name="axesName">轴名称</param>
    /// <returns>是否设置成功</returns>
    public bool SetVRotateAxis(params string[] axesName)
    {
      // Same acceptance rule as SetHMoveAxis, applied to the vertical rotation axes.
      var axts = GetTakeEffectAxes(axesName);
      if (axts.Count == 0 && axesName.Length != 0)
      {
        return false;
      }
      m_vRotateAxes = axts.ToArray();
      return true;
    }
    /// <summary>
    /// 设置缩放的轴
    /// </summary>
    /// <param name="axesName">轴名称</param>
    /// <returns>是否设置成功</returns>
    public bool SetZoomAxis(params string[] axesName)
    {
      // Same acceptance rule as SetHMoveAxis, applied to the zoom axes.
      var axts = GetTakeEffectAxes(axesName);
      if (axts.Count == 0 && axesName.Length != 0)
      {
        return false;
      }
      m_zoomAxes = axts.ToArray();
      return true;
    }

    /// <summary>
    /// 组件每帧
    /// </summary>
    public void OnUpdate()
    {
      // The pitch clamp runs only while both rotation and view limiting are enabled.
      if (m_enableRoate)
      {
        if (m_enableLimitView)
        {
          CamereRotationlimit();
        }
      }

      if (m_followRotation)
      {
        TODOFollowRotation();
      }
      if (m_followPosition)
      {
        TODOFollowPosition();
      }

      // Axis locking runs last, after the root has been rotated and placed for this tick. It runs
      // regardless of the enable flags and does nothing while the mode is NONE.
      LockCameraAxis();
    }

    /// <summary>
    /// These two handlers exist because the class declares the fixed-update and late-update handler
    /// interfaces; no work happens in either.
    /// </summary>
    public void OnFixedUpdate()
    {
    }

    public void OnLateUpdate()
    {
    }

    /// <summary>
    /// Restores the backing fields to their initial values and drops the camera reference without
    /// destroying it. The auto-properties such as RotateSpeed, MoveSpeed and the zoom settings keep
    /// their values, and so does m_isInitFinish.
    /// </summary>
    public bool Reset()
    {
      m_srCamera = null;
      m_enableMove = false;
      m_enableRoate = false;
      m_followTarget = null;
      m_srRpg = null;
      m_followPosition = false;
      m_followRotation = false;
      m_cameraPositionLockMode = SRPositionLockMode.NONE;
      m_initFinishCallback = null;
      m_enableLimitView = false;
      m_depression = 45;
      m_elevation = 45;
      m_moveSensitivity = 0.001f;
      m_hMoveAxes = new string[] { "Horizontal" };
      m_vMoveAxes = new string[] { "Vertical" };
      m_hRotateAxes = new string[] { "Mouse X" };
      m_vRotateAxes = new string[] { "Mouse Y" };
      m_zoomAxes = new string[] { "Mouse ScrollWheel" };
      m_moveSpeed = 1f;
      m_followOffest = Vector3.zero;
      m_offsetDistance = 0f;
      m_moveCallback = null;
      return true;
    }
    /// <summary>
    /// 移除一个组件
    /// </summary>
    /// <returns></returns>
    public bool Destroy(bool isImmediate = false)
    {
      // With no camera bound this returns false and changes nothing. Otherwise the camera's
      // Destroy receives true whatever isImmediate is, and both the reference and the init flag
      // are cleared.
      if(m_srCamera == null)
      {
        return false;
      }
      m_srCamera.Destroy(true);
      m_srCamera = null;
      m_isInitFinish = false;
      return true;
    }
    #endregion

    #region ISFInteractive_Data
    /// <summary>
    /// The snapshot starts from the base class data and then copies each field by assignment. The
    /// axis arrays, the callbacks, the camera and the targets are therefore shared with the
    /// snapshot rather than duplicated.
    /// </summary>
    public override SRPerformanceMigrateDataBase GetDataToBeMigrate()
    {
      SRCamerControlMigrateData performanceRenderer = new SRCamerControlMigrateData();
      performanceRenderer.CopyFromBaseData(base.GetDataToBeMigrate());

      performanceRenderer.SrCamera = this.m_srCamera;
      performanceRenderer.EnableMove = this.m_enableMove;
      performanceRenderer.EnableRoate = this.m_enableRoate;
      performanceRenderer.FollowTarget = this.m_followTarget;
      performanceRenderer.SrRpg = this.m_srRpg;
      performanceRenderer.FollowPosition = this.m_followPosition;
      performanceRenderer.FollowRotation = this.m_followRotation;
      performanceRenderer.CameraPositionLockMode = this.m_cameraPositionLockMode;
      performanceRenderer.InitFinishCallback = this.m_initFinishCallback;
      performanceRenderer.EnableLimitView = this.m_enableLimitView;
      performanceRenderer.Depression = this.m_depression;
      performanceRenderer.Elevation = this.m_elevation;
      performanceRenderer.MoveSensitivity = this.m_moveSensitivity;
      performanceRenderer.HMoveAxes = this.m_hMoveAxes;
      performanceRenderer.VMoveAxes = this.m_vMoveAxes;
      performanceRenderer.HRotateAxes = this.m_hRotateAxes;
      performanceRenderer.VRotateAxes = this.m_vRotateAxes;
      performanceRenderer.ZoomAxes = this.m_zoomAxes;
      performanceRenderer.MoveSpeed = this.m_moveSpeed;
      performanceRenderer.FollowOffest = this.m_followOffest;
      performanceRenderer.OffsetDistance = this.m_offsetDistance;
      performanceRenderer.MoveCallback = this.m_moveCallback;
      return performanceRenderer;
    }

    public override void MigrateData(SRPerformanceMigrateDataBase data)
    {
      base.MigrateData(data);
      // The base data is restored first. The as cast yields null for any other data type, which
      // would fail on the next line, so the data passed in must come from this class's
      // GetDataToBeMigrate.
      SRCamerControlMigrateData performanceRenderer = data as SRCamerControlMigrateData;
      this.m_srCamera = performanceRenderer.SrCamera;
      this.m_enableMove = performanceRenderer.EnableMove;
      this.m_enableRoate = performanceRenderer.EnableRoate;
      this.m_followTarget = performanceRenderer.FollowTarget;
      this.m_srRpg = performanceRenderer.SrRpg;
      this.m_followPosition = performanceRenderer.FollowPosition;
      this.m_followRotation = performanceRenderer.FollowRotation;
      this.m_cameraPositionLockMode = performanceRenderer.CameraPositionLockMode;
      this.m_initFinishCallback = performanceRenderer.InitFinishCallback;
      this.m_enableLimitView = performanceRenderer.EnableLimitView;
      this.m_depression = performanceRenderer.Depression;
      this.m_elevation = performanceRenderer.Elevation;
      this.m_moveSensitivity = performanceRenderer.MoveSensitivity;
      this.m_hMoveAxes = performanceRenderer.HMoveAxes;
      this.m_vMoveAxes = performanceRenderer.VMoveAxes;
      this.m_hRotateAxes = performanceRenderer.HRotateAxes;
      this.m_vRotateAxes = performanceRenderer.VRotateAxes;
      this.m_zoomAxes = performanceRenderer.ZoomAxes;
      this.m_moveSpeed = performanceRenderer.MoveSpeed;
      this.m_followOffest = performanceRenderer.FollowOffest;
      this.m_offsetDistance = performanceRenderer.OffsetDistance;
      this.m_moveCallback = performanceRenderer.MoveCallback;
    }
#endregion

    /// <summary>
    /// 跟随物体的位置
    /// </summary>
    private void TODOFollowPosition()
    {
      // RPG branch: root = role position + role forward × m_offsetDistance + role up ×
      // m_followOffest.y. For example, a role at the origin facing +z with offset (0, 2, -4) gives
      // a distance of -4, placing the root at (0, 2, -4), behind and above the role. Nothing moves
      // unless a camera with a root is bound.
      if (m_followTarget == null && m_srRpg != null && null != m_srCamera && m_srCamera.Root != null)
      {
        //为Rpg相机跟随
        m_srCamera.Root.transform.position = m_srRpg.GetPosition(false) + m_srRpg.GetForwardDir() * m_offsetDistance + m_srRpg.GetUpDir() * m_followOffest.y;

        return;

      }
      // GameObject branch, built the same way from the target transform's position, forward and up
      // vectors.
      if (m_followTarget != null && m_srRpg == null && null != m_srCamera && m_srCamera.Root != null)
      {
        //为Gameobj跟随
        m_srCamera.Root.transform.position = m_followTarget.transform.position + m_followTarget.transform.forward * m_offsetDistance + m_followTarget.transform.up * m_followOffest.y;

        return;
      }
    }

    /// <summary>
    /// 跟随物体的朝向
    /// </summary>
    private void TODOFollowRotation()
    {
      // The root takes the role's rotation unchanged. As with position, nothing happens unless
      // exactly one follow source is set and a camera is bound.
      if (m_followTarget == null && m_srRpg != null && null != m_srCamera)
      {
        m_srCamera.SetRootRotation(m_srRpg.GetRotation(false), false);
        return;
      }
      if (m_followTarget != null && m_srRpg == null && null != m_srCamera)
      {
        m_srCamera.SetRootRotation(m_followTarget.transform.rotation, false);
        return;
      }
    }

    /// <summary>
    /// 相机视角限制
    /// </summary>
    private void CamereRotationlimit()
    {
      if (null != m_srCamera)
      {

        // The pitch is read as an Euler x angle in the range [0, 360). Values in [0, 180) are
        // compared with m_depression directly, and values in (180, 360) are compared with 360 -
        // m_depression.
        float rotationX = m_srCamera.GetVector3Rotator(true).x;

        if (rotationX >= 0 && rotationX < 180)
        {
          // For example, with m_depression at 45 and x at 60, the root's Euler angles are set to
          // (-15, 0, 0), the amount past the limit. Within the limit, the root's angles are set
          // back to zero.
          if (rotationX > m_depression)
          {
            m_srCamera.SetRootEulerAngles(new Vector3(m_depression - rotationX, 0, 0), true);
          }
          else
          {
            m_srCamera.SetRootEulerAngles(Vector3.zero, true);
          }
        }
        if (rotationX > 180 && rotationX < 360)
        {
          // For example, with m_depression at 45 and x at 300, 300 < 315, so the correction is 315
          // - 300 = 15. Angles from 315 up to 360 set the root's angles back to zero.
          if (rotationX < 360 - m_depression)
          {
            m_srCamera.SetRootEulerAngles(new Vector3(360 - m_depression - rotationX, 0, 0), true);
          }
          else
          {
            m_srCamera.SetRootEulerAngles(Vector3.zero, true);
          }
        }

      }
    }

    /// <summary>
    /// 锁轴
    /// </summary>
    private void LockCameraAxis()
    {
      // For each locked axis, the camera's local position is negated and written into its parent's
      // localPosition, cancelling the camera's own offset on that axis. Unlocked axes of the
      // parent are set to 0. For example, XZ with camera local (0.3, 1.6, -0.2) puts the parent at
      // (-0.3, 0, 0.2). The camera object needs a parent transform.
      if (m_srCamera == null || m_srCamera.CameraGameObject == null)
      {
        return;
      }
      switch (m_cameraPositionLockMode)
      {
        // NONE leaves the parent's position as it is.
        case SRPositionLockMode.NONE:
          break;
        case SRPositionLockMode.X:
          m_srCamera.CameraGameObject.transform.parent.localPosition
            = new Vector3(-m_srCamera.CameraGameObject.transform.localPosition.x, 0, 0);
          break;
        case SRPositionLockMode.Y:
          m_srCamera.CameraGameObject.transform.parent.localPosition
           = new Vector3(0, -m_srCamera.CameraGameObject.transform.localPosition.y, 0);
          break;
        case SRPositionLockMode.Z:
          m_srCamera.CameraGameObject.transform.parent.localPosition
           = new Vector3(0, 0, -m_srCamera.CameraGameObject.transform.localPosition.z);
          break;
        case SRPositionLockMode.XY:
          m_srCamera.CameraGameObject.transform.parent.localPosition
           = new Vector3(-m_srCamera.CameraGameObject.transform.localPosition.x, -m_srCamera.CameraGameObject.transform.localPosition.y
           , 0);
          break;
        case SRPositionLockMode.XZ:
          m_srCamera.CameraGameObject.transform.parent.localPosition
           = new Vector3(-m_srCamera.CameraGameObject.transform.localPosition.x, 0
           , -m_srCamera.CameraGameObject.transform.localPosition.z);
          break;
        case SRPositionLockMode.YZ:
          m_srCamera.CameraGameObject.transform.parent.localPosition
           = new Vector3(0, -m_srCamera.CameraGameObject.transform.localPosition.y
           , -m_srCamera.CameraGameObject.transform.localPosition.z);
          break;
        case SRPositionLockMode.XYZ:
          m_srCamera.CameraGameObject.transform.parent.localPosition
           = new Vector3(-m_srCamera.CameraGameObject.transform.localPosition.x, -m_srCamera.CameraGameObject.transform.localPosition.y, -m_srCamera.CameraGameObject.transform.localPosition.z);
          break;
      }
    }

    /// <summary>
    /// 根据轴的名称获取可以轴的名称集合
    /// </summary>
    /// <param name="axesName">轴名称</param>
    /// <returns>轴名称</returns>
    private List<string> GetTakeEffectAxes(params string[] axesName)
    {
      // A requested name is kept, in request order, when some configured axis has that AxesName.
      // The Contains check keeps each name only once, so duplicates are dropped.
      var axes = SRVLInputManager.GetAllAxesConfigs();
      var effectAxes = new List<string>();
      for (int axint = 0; axint < axesName.Length; axint++)
      {
        for (int i = 0; i < axes.Count; i++)
        {
          //选取拥有此轴名称的轴
          if (axes[i].AxesName == axesName[axint])
          {
            //若已包含此名称说明添加过则直接跳出
            if (effectAxes.Contains(axesName[axint]))
            {
              break;
            }
            effectAxes.Add(axesName[axint]);
            break;
          }
          // The error is logged only after the last configuration has been checked without a
          // match. If no axes are configured at all, the inner loop never runs, and each name is
          // dropped without a log entry.
          if (i == axes.Count - 1 && axes[i].AxesName != axesName[axint])
          {
            Debug.LogError("轴名称：" + axesName[axint] + "不存在，该轴设置失败。");
          }
        }
      }
      return effectAxes;
    }
  }
}
