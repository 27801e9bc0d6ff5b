/*
 * Models a pulley rig. Pulleys and ropes live in two dictionaries keyed by id. The tray, handle,
 * static group and dynamic group are built in the constructor and later bound to child transforms
 * found by path under the owning object. Setup calls create or bind pulleys, sort them into
 * groups, tie the tray and handle to a pulley tangency point, and build ropes; RopeDefaultSetting
 * must run first so ropes get a material and radius. Each fixed step reads how far the driving
 * side moved, moves the other side and the selected group by that delta, then rebuilds every rope
 * mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalvoRo.LabSystem;
using Tomato;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// 核心组件，所有的数学计算基本都是计算基于相对Y轴的夹角来计算，Unity中的角度是绕轴顺时针转动方向为负方框为负，详情参考Vector3.Angle
    /// </summary>
    public class PulleyGroupComponent : BasePhysicsComponent, IPulleyGroupComponent
    {
        /// <summary>
        /// 静止时的滑轮
        /// </summary>
        private IPulleyGroup staticPulleyGroup;
        /// <summary>
        /// 运动时的滑轮
        /// </summary>
        private IDynamicPulleyGroup dynamicPulleyGroup;
        /// <summary>
        /// 托盘
        /// </summary>
        private ITray tray;
        /// <summary>
        /// 把手，拖拽的对象
        /// </summary>
        private IHandle handle;
        /// <summary>
        /// Material handed to every rope built afterwards; it stays null until RopeDefaultSetting
        /// finds one, so ropes created before that call receive null.
        /// </summary>
        Material ropemat;
        //绳子与物体切点位置Obj
        private Transform TangencyObj;
        /// <summary>
        /// Handle position at the last successful tangency calculation; CalTangencyPoint does
        /// nothing while the handle still sits here, and it starts at Vector3.zero.
        /// </summary>
        private Vector3 _handlast;
        /// <summary>
        /// Resolves the owning object's transform on first use and caches it; while forceObject or
        /// its UnityObject is null it yields null, so every path lookup below finds nothing and the
        /// Bind or Create call logs an error.
        /// </summary>
        private Transform ThisTransform
        {
            get
            {
                if (thisTransform == null)
                {
                    thisTransform = forceObject?.UnityObject?.transform;

                }
                return thisTransform;
            }
        }
        private Transform thisTransform;

        /// <summary>
        /// Pulleys by id; a pulley can be here and also in either or both groups, and DeletePulley
        /// removes it from all three.
        /// </summary>
        Dictionary<string, IPulley> pulleiesDict = new Dictionary<string, IPulley>();
        /// <summary>
        /// Ropes by id; the id "HandleRope" is the only one InitLineRope treats specially.
        /// </summary>
        Dictionary<string, IPulleyRope> pulleyRopesDict = new Dictionary<string, IPulleyRope>();
        //绳子默认的半径
        private float ropeRadius = 0.005f;
        //是否由handle驱动手柄
        private bool _isHandleDrag = true;
        //绳子有效段个数
        private int effectiveLineNumber = 1;
        //托盘或者手柄最大移动距离
        private float MaxMoveDis = -1;
        //性能优化
        private Vector3 _newpos = Vector3.zero;
        /// <summary>
        /// Scratch value shared by the two Set*ConnectPulley methods: the chosen tangency point
        /// after conversion into this object's local space.
        /// </summary>
        private Vector3 TanPoint;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PulleyGroupComponent()
        {
            // All four parts exist from construction, so the Bind calls only assign transforms and
            // axes and never have to create them.
            staticPulleyGroup = new PulleyGroup();
            dynamicPulleyGroup = new DynamicPulleyGroup();
            tray = new Tray();
            handle = new Handle();
        }
        /// <summary>
        /// Returns false when the path resolves to a transform that a registered pulley already
        /// uses; an unresolved path gives null, which matches any pulley whose transform is still
        /// null.
        /// </summary>
        private bool CheckRedefineTrans(string transformPath)
        {
            Transform t = ThisTransform?.Find(transformPath);
            foreach (var item in pulleiesDict)
            {
                if (item.Value.PulleyTransform == t)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The dynamic group moves this transform along the given axis; the int is passed through
        /// Parse.
        /// </summary>
        public bool BindDynamicGroupTransform(string transformPath, int moveAxis)
        {
            Transform t = ThisTransform?.Find(transformPath);
            if (t == null)
            {
                Debug.LogError($"BindDynamicGroupTransform ERROR : 无法找到指定路径的对象 path = {transformPath}");
                return false;
            }
            dynamicPulleyGroup.MoveTransform = t;
            dynamicPulleyGroup.MoveAxis = Parse(moveAxis, MoveOrRotateAxis.Y_Axis);
            return true;
        }

        /// <summary>
        /// The handle uses one transform both as the object dragged and as the object it moves.
        /// </summary>
        public bool BindHandleTransform(string transformPath, int moveAxis)
        {
            Transform t = ThisTransform?.Find(transformPath);
            if (t == null)
            {
                Debug.LogError($"BindHandleTransform ERROR : 无法找到指定路径的对象 path = {transformPath}");
                return false;
            }
            handle.HandleTransform = t;
            handle.MoveTransform = t;
            handle.MoveAxis = Parse(moveAxis, MoveOrRotateAxis.Y_Axis);
            return true;
        }

        /// <summary>
        /// Rebinds an existing id to a new transform or creates the pulley when the id is new;
        /// either way the path must not already belong to another pulley. The fallback axis passed
        /// to Parse is Z for a rebind and Y for a new pulley.
        /// </summary>
        public bool BindPulleyTransform(string pulleyId, string transformPath, int rotateAxis)
        {
            if (string.IsNullOrEmpty(pulleyId)) return false;
            if (false == CheckRedefineTrans(transformPath))
            {
                Debug.LogError($"BindPulleyTransform ERROR ; {transformPath}已经被绑定，请勿重复绑定");
                return false;
            }
            IPulley pulley = null;
            if (pulleiesDict.TryGetValue(pulleyId, out pulley))
            {
                Transform t2 = ThisTransform?.Find(transformPath);
                if (t2 == null)
                {
                    Debug.LogError($"BindPulleyTransform ERROR : 无法找到指定路径的对象 path = {transformPath}");
                    return false;
                }
                pulley.PulleyTransform = t2;
                pulley.RotateAxis = Parse(rotateAxis, MoveOrRotateAxis.Z_Axis);
                return true;
            }
            Transform t = ThisTransform?.Find(transformPath);
            if (t == null)
            {
                Debug.LogError($"BindPulleyTransform ERROR : 无法找到指定路径的对象 path = {transformPath}");
                return false;
            }
            pulley = new Pulley(pulleyId, t, Parse(rotateAxis, MoveOrRotateAxis.Y_Axis));
            pulleiesDict.Add(pulleyId, pulley);

            return true;
        }

        /// <summary>
        /// Like the handle, the tray uses one transform both as the moved object and as its handle.
        /// </summary>
        public bool BindTrayTransform(string transformPath, int moveAxis)
        {
            Transform t = ThisTransform?.Find(transformPath);
            if (null == t)
            {
                Debug.LogError($"BindTrayTransform ERROR : 无法找到指定路径的对象 path = {transformPath}");
                return false;
            }
            tray.MoveTransform = t;
            tray.HandleTransform = t;
            tray.MoveAxis = Parse(moveAxis, MoveOrRotateAxis.Y_Axis);
            return true;
        }

        /// <summary>
        /// Unlike BindPulleyTransform, an id already in use is an error rather than a rebind; the
        /// checks run as empty id, path already taken, id taken, path not found.
        /// </summary>
        public bool CreatePulley(string pulleyId, string transformPath, int rotateAxis)
        {
            if (string.IsNullOrEmpty(pulleyId)) return false;
            if (false == CheckRedefineTrans(transformPath))
            {
                Debug.LogError($"CreatePulley ERROR ; {pulleyId}无法绑定对象，{transformPath}已经被其他ID绑定，请勿重复绑定");
                return false;
            }
            IPulley pulley = null;
            if (pulleiesDict.TryGetValue(pulleyId, out pulley))
            {
                Debug.LogError($"CreatePulley ERROR :  pulleyId = {pulleyId}已经被使用");
                return false;
            }

            Transform t = ThisTransform?.Find(transformPath);
            if (t == null)
            {
                Debug.LogError($"CreatePulley ERROR : 无法找到指定路径的对象 path = {transformPath}");
                return false;
            }
            pulley = new Pulley(pulleyId, t, Parse(rotateAxis, MoveOrRotateAxis.Y_Axis));
            pulleiesDict.Add(pulleyId, pulley);
            return true;
        }

        /// <summary>
        /// The rope leaves the dictionary before its mesh is destroyed, so UpdateRope never touches
        /// it again.
        /// </summary>
        public bool DeleteRope(string ropeId)
        {
            if (string.IsNullOrEmpty(ropeId)) return false;
            IPulleyRope rope = null;
            if (pulleyRopesDict.TryGetValue(ropeId, out rope))
            {
                pulleyRopesDict.Remove(ropeId);
                rope.DestroyRopeMesh();
                rope = null;
            }
            else
            {
                Debug.LogError($"DeleteRope ERROR : 无法找到指ID对象 ropeId = {ropeId}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Group removals ignore their return value because the pulley may belong to neither group.
        /// </summary>
        public bool DeletePulley(string pulleyId)
        {
            if (string.IsNullOrEmpty(pulleyId)) return false;
            IPulley pulley = null;
            if (pulleiesDict.TryGetValue(pulleyId, out pulley))
            {
                pulleiesDict.Remove(pulleyId);
                staticPulleyGroup.RemovePulley(pulleyId);
                dynamicPulleyGroup.RemovePulley(pulleyId);
            }
            else
            {
                Debug.LogError($"DeletePulley ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// There is no empty-id check here; a null id makes Dictionary.TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public bool PutPulleyIntoDynamicGroup(string pulleyId)
        {
            IPulley pulley = null;
            pulleiesDict.TryGetValue(pulleyId, out pulley);
            if (pulley == null)
            {
                Debug.LogError($"PutPulleyIntoDynamicGroup ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                return false;
            }
            dynamicPulleyGroup.AddPulley(pulley);
            return true;
        }

        public bool PutPulleyIntoStaticGroup(string pulleyId)
        {
            IPulley pulley = null;
            pulleiesDict.TryGetValue(pulleyId, out pulley);
            if (pulley == null)
            {
                Debug.LogError($"PutPulleyIntoStaticGroup ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                return false;
            }
            staticPulleyGroup.AddPulley(pulley);
            return true;
        }

        /// <summary>
        /// RemovePulley returns a count, and zero means the id was not in the group.
        /// </summary>
        public bool RemovePulleyFromDynamicGroup(string pulleyId)
        {
            if (dynamicPulleyGroup.RemovePulley(pulleyId) == 0)
            {
                Debug.LogError($"RemovePulleyFromDynamicGroup ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                return false;
            }
            return true;
        }

        public bool RemovePulleyFromStaticGroup(string pulleyId)
        {
            if (staticPulleyGroup.RemovePulley(pulleyId) == 0)
            {
                Debug.LogError($"RemovePulleyFromStaticGroup ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty id disconnects the handle. Otherwise dir 0 picks the pulley's left tangency
        /// point and any other value the right one; the world point is converted to this object's
        /// local space and passed to the handle along with the transform.
        /// </summary>
        public bool SetHandleConnectPulley(string pulleyId, int dir)
        {
            if (string.IsNullOrEmpty(pulleyId))
            {
                handle.ConnectPulley = null;
            }
            else
            {
                IPulley pulley = null;
                pulleiesDict.TryGetValue(pulleyId, out pulley);
                if (pulley == null)
                {
                    Debug.LogError($"SetHandleConnectPulley ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                    return false;
                }
                //绑定手柄对象
                handle.ConnectPulley = pulley;
                //绑定了连接滑轮全局坐标系下滑轮转动的地方，需要转到手柄局部坐标系中
                if (dir == 0)
                {
                    TanPoint = pulley.LeftTangencyPoint;
                    TanPoint = ThisTransform.InverseTransformPoint(TanPoint);
                }
                else
                {
                    TanPoint = pulley.RightTangencyPoint;
                    TanPoint = ThisTransform.InverseTransformPoint(TanPoint);
                }
                handle.SetTanPoint(ThisTransform, TanPoint);

            }
            return true;
        }

        /// <summary>
        /// Same flow as SetHandleConnectPulley, applied to the tray.
        /// </summary>
        public bool SetTrayConnectPulley(string pulleyId, int dir)
        {

            if (string.IsNullOrEmpty(pulleyId))
            {
                tray.ConnectPulley = null;
            }
            else
            {
                IPulley pulley = null;
                pulleiesDict.TryGetValue(pulleyId, out pulley);
                if (pulley == null)
                {
                    Debug.LogError($"SetTrayConnectPulley ERROR : 无法找到指ID对象 pulleyId = {pulleyId}");
                    return false;
                }
                tray.ConnectPulley = pulley;
                if (dir == 0)
                {
                    TanPoint = pulley.LeftTangencyPoint;
                    TanPoint = ThisTransform.InverseTransformPoint(TanPoint);
                }
                else
                {
                    TanPoint = pulley.RightTangencyPoint;
                    TanPoint = ThisTransform.InverseTransformPoint(TanPoint);
                }
                tray.SetTanPoint(ThisTransform, TanPoint);
            }
            return true;
        }

        /// <summary>
        /// true makes the handle the driving input that the tray follows; false reverses the roles
        /// in OnFixedUpdate.
        /// </summary>
        public void SetDragObject(bool input)
        {
            if (input)
            {
                _isHandleDrag = true;
                return;
            }
            _isHandleDrag = false;

        }

        /// <summary>
        /// The int is cast directly to MoveOrRotateAxis, so a value with no matching member comes
        /// back as that same number.
        /// </summary>
        private MoveOrRotateAxis Parse(int rotateAxis, MoveOrRotateAxis defaultAxis = MoveOrRotateAxis.Y_Axis)
        {
            try
            {
                return (MoveOrRotateAxis)rotateAxis;
            }
            catch (Exception)
            {
                return defaultAxis;
            }
        }

        /// <summary>
        /// 设置绳子有效结点个数
        /// </summary>
        /// <param name="effectiveLineNumber"></param>
        public void SetEffectiveLineNumber(int effectiveLineNumber)
        {
            // Clamped to at least 1 because OnFixedUpdate divides the load by it; 0 or -2 both
            // become 1.
            this.effectiveLineNumber = effectiveLineNumber < 1 ? 1 : effectiveLineNumber;
        }

        /// <summary>
        /// Chooses which group OnFixedUpdate moves: 0 (the default) static, 1 dynamic, any other
        /// value both.
        /// </summary>
        int pulleyType;

        /// <summary>
        /// 切换滑轮绳子的环绕方式
        /// </summary>
        /// <param name="_type"></param>
        public void ChangePulleyGroupType(int _type)
        {
            this.pulleyType = _type;
        }
        float moveDelta;
        /// <summary>
        /// Handle force is (tray mass + dynamic group mass) · g / effectiveLineNumber, e.g. masses
        /// 2 and 1 with 3 segments give 3g/3 = g. The driver's MoveDistanceDelta is read, while the
        /// follower only records its current distance through UpdateLastDis.
        /// </summary>
        internal override void OnFixedUpdate(float dt)
        {
            float mg = (tray.TotalMass + dynamicPulleyGroup.TotalMass) * Constants.g;
            _handleforce = mg / effectiveLineNumber;

            if (_isHandleDrag)
            {
                tray.UpdateLastDis();
                moveDelta = handle.MoveDistanceDelta;
            }
            else
            {
                handle.UpdateLastDis();
                moveDelta = tray.MoveDistanceDelta;
            }

            // With no movement the follower and groups stay put, but ropes are still refreshed
            // below.
            if (!Mathf.Approximately(moveDelta, 0))
            {
                // A delta above 0.3 ends the step before anything moves, so even UpdateRope is
                // skipped that step; negative deltas of any size pass.
                if (moveDelta > 0.3)
                {
                    return;
                }
                if (_isHandleDrag)
                {
                    tray.Move(moveDelta, effectiveLineNumber);
                }
                else
                {
                    handle.Move(moveDelta, effectiveLineNumber);
                }

                // The same delta and segment count go to whichever group pulleyType selects.
                if (pulleyType == 0)
                {
                    staticPulleyGroup.Move(moveDelta, effectiveLineNumber);
                }
                else if (pulleyType == 1)
                {
                    dynamicPulleyGroup.Move(moveDelta, effectiveLineNumber);
                }
                else
                {
                    staticPulleyGroup.Move(moveDelta, effectiveLineNumber);
                    dynamicPulleyGroup.Move(moveDelta, effectiveLineNumber);
                }
            }
            // Runs every step, with or without movement.
            UpdateRope();
        }

        /// <summary>
        /// Rebuilds each rope mesh from its current endpoints, skipping null entries.
        /// </summary>
        private void UpdateRope()
        {
            foreach (var item in pulleyRopesDict)
            {
                if (item.Value != null)
                {
                    item.Value.UpdateRopeMesh();
                }
            }
        }

        /// <summary>
        /// 影响位置计算的参数设置
        /// </summary>
        /// <param name="value"></param>
        public void SetTrayMass(float value)
        {
            // The tray mass feeds the weight computed in OnFixedUpdate and therefore
            // GetHandleForceValue.
            tray.TotalMass = value;
        }

        /// <summary>
        /// The radius is stored even when the material lookup fails, and both only affect ropes
        /// created later, since InitLineRope passes them at construction.
        /// </summary>
        public bool RopeDefaultSetting(string _matpath, float _radius)
        {
            ropeRadius = _radius;
            ropemat = GetMaterials(_matpath);
            if (null == ropemat)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// pulleyId here is the rope's own id. Body, start and end must all resolve, the wheel only
        /// when a path is given; lookups go through forceObject.UnityObject directly rather than
        /// ThisTransform.
        /// </summary>
        public bool InitLineRope(string pulleyId, string _startpath, string _endpath, string _body, string _pulleypath, int _type)
        {
            if (string.IsNullOrEmpty(pulleyId)) return false;
            IPulleyRope rope = null;
            if (pulleyRopesDict.TryGetValue(pulleyId, out rope))
            {
                Debug.LogError($"InitLineRope ERROR : 已经存在相同的pulleyID.ID = {pulleyId}");
                return false;
            }
            Transform body, start, end;
            body = forceObject.UnityObject.transform.Find(_body);
            start = forceObject.UnityObject.transform.Find(_startpath);
            end = forceObject.UnityObject.transform.Find(_endpath);

            if (null == body)
            {
                Debug.LogError($"InitLineRope ERROR : 无法找到_body路径的对象 path = {_body}");
                return false;
            }
            if (null == start)
            {
                Debug.LogError($"InitLineRope ERROR : 无法找到_startpath路径的对象 path = {_startpath}");
                return false;
            }
            if (null == end)
            {
                Debug.LogError($"InitLineRope ERROR : 无法找到_endpath路径的对象 path = {_endpath}");
                return false;
            }
            //滑轮轮子，手柄绳子没有轮子
            Transform wheel = null;
            // An empty wheel path builds a rope with no wheel, as for the handle rope.
            if (!string.IsNullOrEmpty(_pulleypath))
            {
                //不允许滑轮的轮子为空，用null结点
                wheel = forceObject.UnityObject.transform.Find(_pulleypath);
                if (null == wheel)
                {
                    Debug.LogError($"InitLineRope ERROR : 无法找到_pulleypath路径的对象 path = {_pulleypath}");
                    return false;
                }
            }
            //绑定绳子切点到Obj,用于计算绳子结点的变化
            if (pulleyId == "HandleRope" && (bool)end)
            {
                // This end transform becomes the object CalTangencyPoint moves onto the pulley's
                // tangent point, so the handle rope ends where it leaves the wheel.
                TangencyObj = end;
            }
            rope = new PulleyRope(pulleyId, start, end, body, ropemat, ropeRadius, wheel, _type);
            pulleyRopesDict.Add(pulleyId, rope);
            return true;
        }
        //加载绳子材料
        private Material GetMaterials(string path)
        {
            // Takes the material from the MeshRenderer on the object at the given path; the error
            // text names RopeDefaultSetting because that is its caller.
            Transform t = forceObject.UnityObject.transform.Find(path);
            if (t)
            {
                return t.gameObject.GetComponent<MeshRenderer>().material;
            }
            Debug.LogError($"RopeDefaultSetting ERROR 无法找到材质路径对象 path = {path} ");
            return null;
        }
        /// <summary>
        /// 计算切点位置
        /// </summary>
        public void CalTangencyPoint()
        {

            // Needs a pulley registered under the fixed id "Pulley1st", and returns early when
            // there is no handle or the handle has not moved since the last call. It places
            // TangencyObj at the tangent point seen from the handle, using flag 0.
            if (null == handle.HandleTransform)
            {
                return;
            }
            if (handle.HandleTransform.position == _handlast)
            {
                return;
            }

            IPulley pulley = null;
            //与手柄对象相连对象假设第一个滑轮的名字为Pulley1st
            if (pulleiesDict.TryGetValue("Pulley1st", out pulley))
            {
                _newpos = CaculatePoint(pulley.CenterPoint, handle.HandleTransform.position, pulley.Radius, 0);
                if (TangencyObj)
                {
                    TangencyObj.position = _newpos;
                }
                // Stored only on success, so a missing Pulley1st logs the error on every call.
                _handlast = handle.HandleTransform.position;
                return;
            }
            Debug.LogError($"CalTangencyPoint ERROR. 与handle对象连接的滑轮名称需要固定为Pulley1st");

        }

        /// <summary>
        /// Finds where a line from an outside point touches a circle in the XY plane; z is dropped
        /// and the center's z is restored at the end. The radius vector toward _out is rotated by
        /// acos(r/d): flag 0 turns it clockwise, 1 counterclockwise, and any other flag leaves it
        /// unrotated. Example: center (0,0), out (2,0), r 1 gives d 2 and 60°, so flag 0 yields
        /// (0.5, −0.866). When d &lt; r, acos gets a ratio above 1 and returns NaN.
        /// </summary>
        private Vector3 CaculatePoint(Vector3 _center, Vector3 _out, float _radius, int flag)
        {
            Vector3 center = new Vector3(_center.x, _center.y, 0);
            Vector3 outpoint = new Vector3(_out.x, _out.y, 0);
            Vector3 rg = outpoint - center;
            float d = Vector3.Distance(center, outpoint);
            // Scales rg down to the radius, giving r/d since rg has no z part.
            float magnification = _radius / Mathf.Sqrt(rg.x * rg.x + rg.y * rg.y);
            float sitav = 0;
            if (flag == 0)
            {
                sitav = -Mathf.Acos(_radius / d);
            }
            else if (flag == 1)
            {
                sitav = Mathf.Acos(_radius / d);
            }
            float crx = rg.x * magnification;
            float cry = rg.y * magnification;
            float tx = crx * Mathf.Cos(sitav) - cry * Mathf.Sin(sitav);
            float ty = crx * Mathf.Sin(sitav) + cry * Mathf.Cos(sitav);
            float x = tx + _center.x;
            float y = ty + _center.y;
            return new Vector3(x, y, _center.z);
        }
        #region 拉力计算对绳子进行偏移，安装只有一根绳子
        //滑轮受力
        private float _handleforce = 0;
        /// <summary>
        /// Value from the latest OnFixedUpdate; it stays zero until the first step.
        /// </summary>
        public float GetHandleForceValue()
        {
            return _handleforce;
        }
        #endregion

        #region
        /// <summary>
        /// 限制滑轮托盘和滑轮手柄的最大移动范围
        /// </summary>
        /// <param name="dis"></param>
        public bool SetMaxMoveDis(float dis)
        {
            // Stores the distance and always reports success; the initial value is -1.
            MaxMoveDis = dis;
            return true;
        }
        #endregion
        /// <summary>
        /// These lifecycle overrides do nothing here; all state comes from the setup calls above.
        /// </summary>
        internal override void OnEnable()
        {
        }

        internal override void OnDisable()
        {
        }

        internal override void OnDestroy()
        {
        }
        internal override void WakeUp()
        {

        }
    }
}
