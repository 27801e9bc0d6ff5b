/*
 * Wraps one GameObject as a controllable role. SetRole stores it, and the query and setter methods
 * read or write its transform, returning false or all-zero values while no object is set. CtrlMove
 * and Translate pick a driver on every call by reading m_currentControlType. That property looks
 * for an enabled CharacterController, then a Rigidbody, and otherwise falls back to the transform,
 * caching the component it finds for the movement code. Init only marks the role as initialised,
 * and EnableGravity switches controller movement between SimpleMove and Move.
 */
using System;
using UnityEngine;

/// <summary>
/// Both input keys resolve ISRRpgRole to this same class, so the role behaves identically under
/// either input implementation.
/// </summary>
[Autofac.Register(typeof(ISRRpgRole), "SRUnityInput")]
[Autofac.Register(typeof(ISRRpgRole), "BraribexViveInput")]
public class SRDefaultRPGRole : ISRRpgRole
{
    //Rpg模型
    private GameObject m_rpgObject = null;
    // 初始化
    private bool m_isInitFinish = false;
    private GameObject preObjectParent = null;

    //控制角色的组件
    private CharacterController m_characterController = null;
    /// <summary>
    /// Assigned only as a side effect of reading m_currentControlType, and only after the
    /// controller test fails, so it is refreshed on that path alone.
    /// </summary>
    private Rigidbody m_rigidbody = null;
    /// <summary>
    /// When true, CtrlMove drives a CharacterController with SimpleMove, which applies gravity and
    /// takes a per-second velocity; when false it uses Move with a per-frame displacement and no
    /// gravity.
    /// </summary>
    private bool m_bGravity = false;

    /// <summary>
    /// Recomputed on every read rather than stored. A controller wins over a Rigidbody, and a
    /// disabled controller falls through to the Rigidbody test, because GetComponentInChildren also
    /// returns disabled components; the search starts at the role object itself, then its children.
    /// </summary>
    private SRControlType m_currentControlType
    {
        get
        {
            // With no role the answer is TRANSFORM, and that movement branch then does nothing
            // because it checks RPGObject again, yet CtrlMove still returns true.
            if (RPGObject == null)
            {
                return SRControlType.TRANSFORM;
            }
            //控制方式判断
            m_characterController = RPGObject.GetComponentInChildren<CharacterController>();
            if (m_characterController != null && m_characterController.enabled)
            {
                return SRControlType.CHARACTORCONTROLLER;
            }
            m_rigidbody = RPGObject.GetComponentInChildren<Rigidbody>();
            if (m_rigidbody != null)
            {
                return SRControlType.RIGIDBODY;
            }
            return SRControlType.TRANSFORM;
        }
    }

    #region 角色属性

    /// <summary>
    /// 角色GameObject
    /// </summary>
    public GameObject RPGObject
    {
        get
        {
            return m_rpgObject;
        }
    }

    public bool IsInitFinish
    {
        get
        {
            return m_isInitFinish;
        }
    }

    public bool EnableGravity
    {
        get
        {
            return m_bGravity;
        }
        set
        {
            m_bGravity = value;
        }
    }

    #endregion

    #region 角色方法

    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    public bool Init(Action<bool> callbak = null)
    {
        // Nothing is loaded here; the flag is set and the callback runs synchronously with true
        // before returning, so Init never reports failure.
        m_isInitFinish = true;
        if (callbak != null)
        {
            callbak(m_isInitFinish);
        }
        return m_isInitFinish;
    }

    /// <summary>
    /// 设置请色模型
    /// </summary>
    /// <param name="rpgObject"></param>
    /// <returns></returns>
    public bool SetRole(GameObject rpgObject, Action<bool> callback = null, bool isDestroyPrev = false)
    {
        // A null object is rejected and leaves the current role unchanged; passing the object
        // already held is a no-op that succeeds.
        if (rpgObject == null)
        {
            return false;
        }
        if ( m_rpgObject == rpgObject)
        {
            return true;
        }
        // The previous object is only forgotten, not hidden or destroyed, so it stays in the
        // scene.
        m_rpgObject = rpgObject;
        return true;
    }

    /// <summary>
    /// 角色是否存在
    /// </summary>
    /// <returns></returns>
    public bool IsRoleExist()
    {
        // Unity overloads == for its objects, so a role object destroyed elsewhere also makes this
        // false.
        if (m_rpgObject != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>Hide the role, return false when role is not exist
    /// 隐藏模型
    /// </summary>
    /// <returns></returns>
    public bool Hide()
    {
        if(m_rpgObject == null)
        {
            return false;
        }
        // Deactivating the root also deactivates its children in the hierarchy; Show reverses it
        // with SetActive(true).
        m_rpgObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// 显示模型
    /// </summary>
    /// <returns></returns>
    public bool Show()
    {
        if (m_rpgObject == null)
        {
            return false;
        }
        m_rpgObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// 获取正前方
    /// </summary>
    /// <returns></returns>
    public Vector3 GetForwardDir()
    {
        
        if (m_rpgObject != null)
        {
            return m_rpgObject.transform.forward;
        }
        return new Vector3();
    }

    /// <summary>
    /// 获取右方
    /// </summary>
    /// <returns></returns>
    public Vector3 GetRightDir()
    {
        if (m_rpgObject != null)
        {
            return m_rpgObject.transform.right;
        }
        return new Vector3();
    }

    /// <summary>
    /// 获取上方
    /// </summary>
    /// <returns></returns>
    public Vector3 GetUpDir()
    {
        if (m_rpgObject != null)
        {
            return m_rpgObject.transform.up;
        }
        return new Vector3();
    }

    /// <summary>
    /// 获取位置
    /// </summary>
    /// <param name="isLocal">是否为本地坐标</param>
    /// <returns></returns>
    public Vector3 GetPosition(bool isLocal = false)
    {
        if (m_rpgObject != null)
        {
            // isLocal selects values relative to the parent transform; with no parent both
            // branches give the same result.
            if (isLocal)
            {
                return m_rpgObject.transform.localPosition;
            }
            else
            {
                return m_rpgObject.transform.position;
            }
        }
        // A missing role returns the origin, which callers cannot tell apart from a role standing
        // at the origin, so check IsRoleExist first.
        return new Vector3();
    }

    /// <summary>
    /// 获取欧拉角
    /// </summary>
    /// <param name="isLocal">是否为本地坐标</param>
    /// <returns></returns>
    public Vector3 GetEulerAngles(bool isLocal = false)
    {
        if (m_rpgObject != null)
        {
            if (isLocal)
            {
                return m_rpgObject.transform.localEulerAngles;
            }
            else
            {
                // Unity derives these angles from the stored rotation, so components come back in
                // the range 0 to 360; for example, a rotation of -30 about x reads back as 330.
                return m_rpgObject.transform.eulerAngles;
            }
        }
        return new Vector3();
    }

    /// <summary>
    /// 获取旋转方位
    /// </summary>
    /// <param name="isLocal">是否为本地坐标</param>
    /// <returns></returns>
    public Quaternion GetRotation(bool isLocal = false)
    {
        if (m_rpgObject != null)
        {
            if (isLocal)
            {
                return m_rpgObject.transform.localRotation;
            }
            else
            {
                return m_rpgObject.transform.rotation;
            }
        }
        // new Quaternion() has all four components zero, which is not the identity rotation
        // Quaternion.identity.
        return new Quaternion();
    }

    /// <summary>
    /// 设置欧拉角
    /// </summary>
    /// <param name="angle">欧拉角</param>
    /// <param name="isLocal">是否为本地坐标</param>
    /// <returns></returns>
    public bool SetEulerAngles(Vector3 angle, bool isLocal = false)
    {
        if (m_rpgObject == null)
        {
            return false;
        }
        if (isLocal)
        {
            m_rpgObject.transform.localEulerAngles = angle;
        }
        else
        {
            m_rpgObject.transform.eulerAngles = angle;
        }
        return true;
    }

    /// <summary>
    /// 获取模型缩放
    /// </summary>
    /// <returns></returns>
    public Vector3 GetScale()
    {
        if (m_rpgObject != null)
        {
            // Only the local scale is returned; the world scale also depends on the parents.
            return m_rpgObject.transform.localScale;
        }
        return new Vector3();
    }

    /// <summary>
    /// 设置角色位置
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="isLocal">是否为本地坐标</param>
    /// <returns></returns>
    public bool SetPosition(Vector3 pos, bool isLocal = false)
    {
        if (m_rpgObject == null)
        {
            return false;
        }
        if (isLocal)
        {
            // Writing the transform moves the object at once with no collision test, whatever
            // driver CtrlMove would pick.
            m_rpgObject.transform.localPosition = pos;
        }
        else
        {
            m_rpgObject.transform.position = pos;
        }
        return true;
    }

    /// <summary>
    /// 设置角色旋转方位
    /// </summary>
    /// <param name="rotation"></param>
    /// <param name="isLocal">是否为本地坐标</param>
    /// <returns></returns>
    public bool SetRotation(Quaternion rotation, bool isLocal = false)
    {
        if (m_rpgObject == null)
        {
            return false;
        }
        if (isLocal)
        {
            m_rpgObject.transform.localRotation = rotation;
        }
        else
        {
            m_rpgObject.transform.rotation = rotation;
        }
        return true;
    }

    /// <summary>
    /// 设置缩放
    /// </summary>
    /// <param name="scale"></param>
    /// <returns></returns>
    public bool SetScale(Vector3 scale)
    {
        if (m_rpgObject == null)
        {
            return false;
        }
        m_rpgObject.transform.localScale = scale;
        return true;
    }

    /// <summary>
    /// 观察某点
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool LookAt(Vector3 target)
    {
        if(m_rpgObject == null)
        {
            return false;
        }
        // Turns the object so its forward axis points at the world-space target, using world up as
        // the up hint.
        m_rpgObject.transform.LookAt(target);
        return true;
    }

    /// <summary>
    /// 观察物体
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool LookAt(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }
        // Aims at the target object's world position, as the Vector3 overload does.
        m_rpgObject.transform.LookAt(obj.transform.position);
        return true;
    }

    /// <summary>
    /// 销毁角色
    /// </summary>
    /// <returns></returns>
    public bool Destroy(bool isImmediate = false)
    {
        if (m_rpgObject != null)
        {
            // DestroyImmediate removes the object at once, while Destroy defers removal to the end
            // of the frame; the field is cleared either way, so a second call returns false.
            if (isImmediate)
            {
                GameObject.DestroyImmediate(m_rpgObject);
            }
            else
            {
                GameObject.Destroy(m_rpgObject);
            }
            m_rpgObject = null;
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 控制移动
    /// </summary>
    /// <param name="h"></param>
    /// <param name="v"></param>
    /// <param name="eWalkType"></param>
    /// <param name="forceCall"></param>
    /// <returns></returns>
    public bool CtrlMove(float h, float v, string eWalkType, bool forceCall, float speed)
    {
        // h moves along the role's right axis and v along its forward axis, each scaled by speed,
        // with the driver chosen anew on each call. For example, with gravity off, h = 1, v = 0.5,
        // speed = 4 and a 0.02 s frame, Move shifts the controller 0.08 to the right and then 0.04
        // forward.
        if (m_currentControlType == SRControlType.CHARACTORCONTROLLER)
        {
            if (m_characterController == null)
            {
                return false;
            }
            if(this != null)
            {
                if (m_bGravity)
                {
                    // SimpleMove takes a velocity, so no deltaTime is applied here, and it adds
                    // gravity by itself.
                    m_characterController.SimpleMove(this.GetRightDir() * h * speed);
                    m_characterController.SimpleMove(this.GetForwardDir() * v * speed);
                }
                else
                {
                    m_characterController.Move(this.GetRightDir() * h * speed * Time.deltaTime);
                    m_characterController.Move(this.GetForwardDir() * v * speed * Time.deltaTime);
                }
            }
        }
        else if (m_currentControlType == SRControlType.RIGIDBODY)
        {
            if (m_rigidbody == null)
            {
                return false;
            }
            if (this != null)
            {
                // Forces use the root object's axes, not those of the child that may hold the
                // Rigidbody, and go through AddForce's default force mode without deltaTime
                // scaling.
                m_rigidbody.AddForce(this.RPGObject.transform.forward * v * speed);
                m_rigidbody.AddForce(this.RPGObject.transform.right * h * speed);
            }
        }
        else if (m_currentControlType == SRControlType.TRANSFORM)
        {
            if (this.RPGObject != null)
            {
                // Translate defaults to the object's own space, so Vector3.forward moves along its
                // local forward axis, matching the other branches.
                this.RPGObject.transform.Translate(Vector3.forward * v * speed * Time.deltaTime);
                this.RPGObject.transform.Translate(Vector3.right * h * speed * Time.deltaTime);
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 平移控制
    /// </summary>
    /// <param name="v3Pos"></param>
    public void Translate(Vector3 v3Pos)
    {
        // v3Pos means something different for each driver: a displacement passed to Move for a
        // CharacterController (no gravity, no deltaTime scaling), a force for a Rigidbody, and
        // nothing when only the transform is available.
        if (m_currentControlType == SRControlType.CHARACTORCONTROLLER)
        {
            if (m_characterController == null)
            {
                return;
            }
            if (this != null)
            {
                m_characterController.Move(v3Pos);
            }
        }
        else if (m_currentControlType == SRControlType.RIGIDBODY)
        {
            if (m_rigidbody == null)
            {
                return;
            }
            if (this != null)
            {
                m_rigidbody.AddForce(v3Pos);
            }
        }
        else if (m_currentControlType == SRControlType.TRANSFORM)
        {
            return;
        }
    }
}
