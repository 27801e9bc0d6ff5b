using System;
using UnityEngine;

using SRInputPerformanceLib;

using SRInputDeviceLib;




/// <summary>
/// Contract for driving a camera from input axes; each Enable flag gates one kind of motion, and
/// the speed, limit and follow values below only matter while their flag is on.
/// </summary>
public interface ISRCameraControl : ISRPerformance
{
    /// <summary>
    /// 控制对象
    /// </summary>
    IMinoLixMainInput SRCamera { get; }
    /// <summary>
    /// 初始化完成标志
    /// </summary>
    bool IsInitFinish { get; }
    /// <summary>
    /// 初始化完成回调
    /// </summary>
    Action<bool> InitFinishCallback { get; set;}
    /// <summary>
    /// 是否启动相机自己控制能力
    /// </summary>
    bool EnableSelfControl { get; set; }
    /// <summary>
    /// 目标位置控制是否有效
    /// </summary>
    bool EnableMove { get; set; }
    /// <summary>
    /// 目标旋转控制是否有效
    /// </summary>
    bool EnableRotate { get; set; }
    /// <summary>
    /// 目标缩放控制是否有效
    /// </summary>
    bool EnableZoom { get; set; }
    /// <summary>
    /// 相机视图范围限制是否有效
    /// </summary>
    bool EnableLimitView { get; set; }
    /// <summary>
    /// 地形约束是否有效
    /// </summary>
    bool EnableTerrainConstraint { get; set; }
    /// <summary>
    /// 跟随物体的位置便宜是否有效
    /// </summary>
    bool EnableFollowPosition { get; set; }
    /// <summary>
    /// 跟随物体的角度偏移是否有效
    /// </summary>
    bool EnableFollowRotation { get; set; }
    /// <summary>
    /// 是否按照世界坐标进行位移
    /// </summary>
    bool EnableWorldSpaceMove { get; set; }
    /// <summary>
    /// 摄像机位置锁
    /// </summary>
    SRPositionLockMode CameraPositionLockMode { get; set; }
    /// <summary>
    /// 水平旋转速度
    /// </summary>
    float HRotateSpeed { get; set; }
    /// <summary>
    /// 垂直旋转速度
    /// </summary>
    float VRotateSpeed { get; set; }
    /// <summary>
    /// 水平平移速度
    /// </summary>
    float HHMoveSpeed { get;  set; }
    /// <summary>
    /// 垂直平移速度
    /// </summary>
    float HVMoveSpeed { get; set; }
    /// <summary>
    /// 纵向平移速度
    /// </summary>
    float VMoveSpeed { get;  set; }
    /// <summary>
    /// 缩放速度
    /// </summary>
    float ZoomSpeed { get;  set; }
    /// <summary>
    /// 跟随对象的位置偏移值
    /// </summary>
    Vector3 FollowOffest { get; set;  }
    /// <summary>
    /// 跟随对象的Lerp系数（空间灵敏度）
    /// </summary>
    float FollowSensitive { get;  set; }
    /// <summary>
    /// 移动灵敏度系数，鼠标移动单位的速度移动系数
    /// </summary>
    float MoveSensitivity { get; set; }
    /// <summary>
    /// 低头角
    /// </summary>
    float Depression { get; set; }
    /// <summary>
    /// 仰角
    /// </summary>
    float Elevation { get; set; }
    /// <summary>
    /// 默认视角高度
    /// </summary>
    float ResponseHeight { get; set; }
    /// <summary>
    /// 移动中心
    /// </summary>
    Nullable<Vector3> CenterPos { get; set; }
    /// <summary>
    /// 缩放衰减系数
    /// </summary>
    float ZoomRub { get; set; }
    /// <summary>
    /// 最小缩放距离
    /// </summary>
    float MinZoomDistance { get; set; }
    /// <summary>
    /// 最大缩放距离
    /// </summary>
    float MaxZoomDistance { get; set; }
    /// <summary>
    /// 使用过程中点击回调
    /// </summary>
    Action<string, ISRCameraControl> MoveCallback { get; set; }

    /// <summary>
    /// 设备控制对象
    /// </summary>
    /// <param name="cameraObject"></param>
    /// <returns></returns>
    bool SetControlObject(GameObject cameraObject, Action<bool> callback = null,bool isDestroyPrev = false);
    /// <summary>
    /// Overload taking an already wrapped input device instead of a raw GameObject; the callback
    /// receives the init result, matching IsInitFinish.
    /// </summary>
    bool SetControlObject(IMinoLixMainInput camera, Action<bool> callback = null, bool isDestroyPrev = false);
    /// <summary>
    /// 设备跟随对象对象
    /// </summary>
    /// <param name="roleObject"></param>
    /// <returns></returns>
    bool SetFollowTarget(GameObject roleObject);
    /// <summary>
    /// Overload taking a role wrapper, so the camera can follow an ISRRpgRole without reaching for
    /// its GameObject.
    /// </summary>
    bool SetFollowTarget(ISRRpgRole role);
    /// <summary>
    /// 设置相机理论位置点
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    bool SetCameraTheoryPosition(Vector3 pos);
    /// <summary>
    /// 设置水平移动坐标轴
    /// </summary>
    /// <param name="axesName"></param>
    /// <returns></returns>
    bool SetHHMoveAxis(params string[] axesName);
    /// <summary>
    /// 设置垂直移动坐标轴
    /// </summary>
    /// <param name="axesName"></param>
    /// <returns></returns>
    bool SetHVMoveAxis(params string[] axesName);

    /// <summary>
    /// 设置平移坐标轴
    /// </summary>
    /// <param name="axesName"></param>
    /// <returns></returns>
    bool SetVMoveAxis(params string[] axesName);
    /// <summary>
    /// 设置水平旋转坐标轴
    /// </summary>
    /// <param name="axesName"></param>
    /// <returns></returns>
    bool SetHRotateAxis(params string[] axesName);

    /// <summary>
    /// 设置垂直旋转坐标轴
    /// </summary>
    /// <param name="axesName"></param>
    /// <returns></returns>
    bool SetVRotateAxis(params string[] axesName);

    /// <summary>
    /// 设置缩放坐标轴
    /// </summary>
    /// <param name="axesName"></param>
    /// <returns></returns>
    bool SetZoomAxis(params string[] axesName);

    /// <summary>
    /// 重置
    /// </summary>
    /// <returns></returns>
    bool Reset();
    /// <summary>
    /// 销毁
    /// </summary>
    /// <param name="isImmediate"></param>
    /// <returns></returns>
    bool Destroy(bool isImmediate = false); 
}



// FSM设备实体对象
public interface ISRRpgRole
{
    //设备游戏GameObject实体
    GameObject RPGObject { get; }

    //是否启动重力
    bool EnableGravity { get; set; }
    /// <summary>
    /// Reports whether Init has completed; callers should check it before moving or rotating the
    /// role.
    /// </summary>
    bool IsInitFinish { get; }

    /// <summary>
    /// Replaces the controlled object; isDestroyPrev chooses whether the previously held object is
    /// destroyed rather than just released.
    /// </summary>
    bool SetRole(GameObject roleObject, Action<bool> callback = null, bool isDestroyPrev = false);
    /// <summary>
    /// 设备实体对象
    /// </summary>
    /// <returns></returns>
    bool IsRoleExist();
    /// <summary>
    /// 初始化设备实体对象
    /// </summary>
    /// <returns></returns>
    bool Init(Action<bool> callbak = null);
    /// <summary>
    /// 隐藏设备
    /// </summary>
    /// <returns></returns>
    bool Hide();

    /// <summary>
    /// 显示设备
    /// </summary>
    /// <returns></returns>
    bool Show();
    // 获取Forward方向

    Vector3 GetForwardDir();
    // 获取Right方向

    Vector3 GetRightDir();
    // 获取Up方向

    Vector3 GetUpDir();
    // 获取Position位置
          
    Vector3 GetPosition(bool isLocal = false);
    // 获取Rotation角度

    Quaternion GetRotation(bool isLocal = false);
    // 获取Rotation角度

    Vector3 GetEulerAngles(bool isLocal = false);
    // 获取Scale缩放

    Vector3 GetScale();
    // 设置Position位置

    bool SetPosition(Vector3 pos, bool isLocal = false);
    // 设置Rotation角度

    bool SetRotation(Quaternion rotation, bool isLocal = false);
    // 设置EulerAngles角度

    bool SetEulerAngles(Vector3 angle, bool isLocal = false);
    // 设置Scale缩放

    bool SetScale(Vector3 scale);
    // 设置 LookAt target

    bool LookAt(Vector3 target);

    /// <summary>
    /// 设置 LookAt target
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    bool LookAt(GameObject obj);
    /// <summary>
    /// 销毁
    /// </summary>
    /// <returns></returns>
    bool Destroy(bool isImmediate = false);

    /// <summary>
    /// rpg移动函数
    /// </summary>
    /// <param name="v3Pos"></param>
    void Translate(Vector3 v3Pos);

    /// <summary>
    /// Axis-driven move: h and v are the horizontal and vertical inputs, eWalkType names the walk
    /// style as a string, and forceCall asks for the move even when it would otherwise be skipped.
    /// </summary>
    bool CtrlMove(float h, float v, string eWalkType, bool forceCall, float speed);
}
/// <summary>
/// Contract for driving a role from input; it mirrors the camera control so a camera and a role can
/// follow each other.
/// </summary>
public interface ISRRpgRoleControl : ISRPerformance
{
    /// <summary>
    /// 使用过程中点击回调
    /// </summary>
    Action<string, ISRRpgRoleControl> MoveCallback { get; set; }
    /// <summary>
    /// 初始化完成回调
    /// </summary>
    Action<bool> InitFinishCallback { get; set; }
    /// <summary>
    /// 设置是否对Role的位置更新
    /// </summary>
    bool FollowPosition { get; set; }
    /// <summary>
    /// 设置是否合并拖拽拽动
    /// </summary>
    bool DragMove { get; set; }
    /// <summary>
    /// 设置是否对Role使用重力
    /// </summary>
    bool EnableGravity { get; set;}
    /// <summary>
    /// Whether the role takes on its follow target's rotation; FollowPosition is the matching flag
    /// for position.
    /// </summary>
    bool FollowRotation { get; set; }
    /// <summary>
    /// The role currently under control, as set through SetControlObject.
    /// </summary>
    ISRRpgRole RpgRole { get; }
    /// <summary>
    /// Gates the move axes set with SetHMoveAxis and SetVMoveAxis.
    /// </summary>
    bool EnableMove { get; set; }
    /// <summary>
    /// Gates the axis set with SetHRotateAxis.
    /// </summary>
    bool EnableRotate { get; set; }
    /// <summary>
    /// Starts initialisation; the callback receives true on success, the same value later exposed
    /// by IsInitFinish.
    /// </summary>
    bool Init(Action<bool> callback = null);

    /// <summary>
    /// Scale applied to move axis input.
    /// </summary>
    float MoveSpeed { get; set; }
    /// <summary>
    /// Scale applied to rotate axis input.
    /// </summary>
    float RotateSpeed { get; set; }
    /// <summary>
    /// 跟随对象的位置偏移值
    /// </summary>
    Vector3 FollowOffest { get; set; }
    /// <summary>
    /// 跟随对象的Lerp系数（空间灵敏度）
    /// </summary>
    float FollowSensitive { get; set; }

    /// <summary>
    /// True once Init has finished; InitFinishCallback fires at the same point.
    /// </summary>
    bool IsInitFinish { get; }
    /// <summary>
    /// isDestroyPrev chooses whether the previous role is destroyed when it is replaced.
    /// </summary>
    bool SetControlObject(ISRRpgRole rpg, Action<bool> callback = null, bool isDestroyPrev = false);
    /// <summary>
    /// Makes the role follow a camera object, using FollowOffest and FollowSensitive.
    /// </summary>
    bool SetFollowTarget(GameObject camera);
    /// <summary>
    /// Overload taking the camera input wrapper instead of a GameObject.
    /// </summary>
    bool SetFollowTarget(IMinoLixMainInput camera);
    /// <summary>
    /// 设置水平坐标轴
    /// </summary>
    /// <param name="axisName"></param>
    /// <returns></returns>
    bool SetHMoveAxis(params string[] axisName);
    /// <summary>
    /// 设置垂直坐标轴
    /// </summary>
    /// <param name="axisName"></param>
    /// <returns></returns>
    bool SetVMoveAxis(params string[] axisName);

    /// <summary>
    /// 设置水平旋转坐标轴
    /// </summary>
    /// <param name="axisName"></param>
    /// <returns></returns>
    bool SetHRotateAxis(params string[] axisName);

    /// <summary>
    /// 重置
    /// </summary>
    /// <returns></returns>
    bool Reset();

    /// <summary>
    /// 销毁
    /// </summary>
    /// <param name="isImmediate"></param>
    /// <returns></returns>
    bool Destroy(bool isImmediate = false); 
}

/// <summary>
/// 锁移动
/// </summary>
public enum SRPositionLockMode
{
    /// <summary>
    /// No axis is locked, so the position moves freely.
    /// </summary>
    NONE,
    /// <summary>
    /// Single letters lock only that axis.
    /// </summary>
    X,
    /// <summary>
    /// Y alone keeps the height fixed while X and Z still move.
    /// </summary>
    Y,
    /// <summary>
    /// Only Z is locked.
    /// </summary>
    Z,
    /// <summary>
    /// Two letters lock both named axes, leaving movement along the third.
    /// </summary>
    XY,
    /// <summary>
    /// XZ leaves only vertical movement.
    /// </summary>
    XZ,
    /// <summary>
    /// YZ leaves only movement along X.
    /// </summary>
    YZ,
    /// <summary>
    /// All three axes are locked, so the position cannot change.
    /// </summary>
    XYZ,
}

/// <summary>
/// 刚体类型
/// </summary>
enum SRControlType
{
    /// <summary>
    /// No body type has been chosen yet; -1 keeps it apart from the real kinds, which start at 0.
    /// </summary>
    NONE = -1,
    /// <summary>
    /// The object is moved by writing its Transform directly.
    /// </summary>
    TRANSFORM,
    /// <summary>
    /// The object is moved through a Rigidbody.
    /// </summary>
    RIGIDBODY,
    /// <summary>
    /// The object is moved through a CharacterController.
    /// </summary>
    CHARACTORCONTROLLER,
}
