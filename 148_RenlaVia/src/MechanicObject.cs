/*
 * Represents one simulated body, tying a Unity GameObject and Rigidbody to a mass, a list of
 * forces, links to other bodies, components and a parent/child tree. Init must run first: it adds
 * a Gravity force, creates the ForceAnalysis and attaches a UnityPhysicHelper whose Rigidbody
 * starts kinematic with Unity gravity off. Own forces are summed by GetForceExceptLink, which
 * ForceAnalysis combines with link forces kept on the LinkData entries in mapLinkData between
 * passes. Changes to mass, links, components, children or enabled state set the dirty flag up the
 * parent chain, and ForceAnalysis clears it after each calculation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace RenlaVia
{
    public class MechanicObject
    {
        public Vector3 ForceFrictionUp
        {
            get => forceFrictionUp;
            set => forceFrictionUp = value;
        }

        public Vector3 ForceFrictionDown
        {
            get => forceFrictionDown;
            set => forceFrictionDown = value;
        }

        public bool HaveJugdedUp { get => haveJugdedUp; set => haveJugdedUp = value; }
        public bool HaveJugdedDown { get => haveJugdedDown; set => haveJugdedDown = value; }
        public GameObject UnityObject { get; private set; }
        public Rigidbody UnityRigidbody { get; private set; }

        /// <summary>
        /// True when static or disabled; since _isEnable starts false, a new object stays kinematic
        /// until SetEnable(true) is called.
        /// </summary>
        private bool isKinematic
        {
            get { return _isStatic || !_isEnable; }
        }

        #region 对象属性
        string _guid = "";

        /// <summary>
        /// Keyed by the neighbour, so there is at most one link per neighbour and adding again
        /// replaces it; OnDestroy expects each neighbour to hold a matching entry keyed by this
        /// object.
        /// </summary>
        Dictionary<MechanicObject, LinkData> mapLinkData = new Dictionary<MechanicObject, LinkData>();

        List<MechanicComponent> _listComponent = new List<MechanicComponent>();

        /// <summary>
        /// A negative value counts as MechanicEngineConfig.MAXMASS in GetMass.
        /// </summary>
        float _mass;

        bool _isStatic;

        bool _isEnable;

        bool enableGravity;

        /// <summary>
        /// 父模型
        /// </summary>
        MechanicObject _parent;

        protected ForceAnalysis _forceAnalysis;

        HashSet<MechanicObject> _setChildren = new HashSet<MechanicObject>();

        List<Force> _listForce = new List<Force>();

        /// <summary>
        /// Starts true so the first analysis rebuilds link forces instead of reading stored ones.
        /// </summary>
        volatile bool _isDirty = true;

        UnityPhysicHelper physicHelper;

        /// <summary>
        /// Plain stored values reached through ForceFrictionUp and ForceFrictionDown, each starting
        /// at 100000 on every axis.
        /// </summary>
        Vector3 forceFrictionUp = Vector3.one * 100000f;
        Vector3 forceFrictionDown = Vector3.one * 100000f;

        internal Collider[] colliders_on_model;//该模型下所有的碰撞器
        bool haveJugdedUp;
        bool haveJugdedDown;
        #endregion 对象属性

        #region 初始化
        /// <summary>
        /// Must run before any member that uses UnityObject, UnityRigidbody or _forceAnalysis;
        /// colliders are collected including inactive children because of the true argument.
        /// </summary>
        internal void Init(string guid, GameObject unityObject, bool isStatic, float mass)
        {
            UnityObject = unityObject;
            _isStatic = isStatic;
            _guid = guid;
            _mass = mass;

            this.AddForce<Gravity>();

            _forceAnalysis = new ForceAnalysis(this);

            InitUnityPhysic(unityObject);

            colliders_on_model = UnityObject.GetComponentsInChildren<Collider>(true);
        }
        #endregion 初始化

        #region 属性设置
        public void EnableGravity(bool enable)
        {
            enableGravity = enable;
            // Sets only Unity's own gravity flag; the Gravity force added in Init stays in the
            // force list either way.
            UnityRigidbody.useGravity = enableGravity;
        }

        /// <summary>
        /// 设置是否启用
        /// </summary>
        public void SetEnable(bool enable)
        {
            // Only a real change marks dirty and touches the Rigidbody; isKinematic is read after
            // _isEnable is assigned so it reflects the new state.
            if (_isEnable != enable)
            {
                SetDirty();

                _isEnable = enable;
                UnityRigidbody.isKinematic = isKinematic;

            }

        }
        #endregion 属性设置

        #region Unity物理
        internal void InitUnityPhysic(GameObject gameObject)
        {
            // 初始化UnityPhysic
            physicHelper = gameObject.AddComponent<UnityPhysicHelper>();
            physicHelper.Owner = this;
            physicHelper.InitRigidbody();

            // UnityRigidbody is read from the helper after InitRigidbody, so that call has to come
            // first.
            UnityRigidbody = physicHelper.UnityRigidbody;

            // 先置为静力学 否则运动时会讲物体撞翻
            UnityRigidbody.isKinematic = true;
            // Unity的重力不好使，都不希望有Unity的重力，都使用自己的力分析
            UnityRigidbody.useGravity = false;
            // 当前所有的物体都不理顽!
            UnityRigidbody.constraints = RigidbodyConstraints.None;
            // 高级分析一下物理效果
            UnityRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
            // 设置质量
            UnityRigidbody.mass = _mass;
        }
        #endregion Unity物理

        internal bool IsEnable()
        {
            return _isEnable;
        }

        public string GetGuid()
        {
            return _guid;
        }

        #region 组件操作
        /// <summary>
        /// The component gets its owner and OnInit before it joins the list, and the object is
        /// marked dirty.
        /// </summary>
        public T AddComponent<T>() where T : MechanicComponent, new()
        {
            T type = new T();
            type.SetOwner(this);
            type.OnInit();

            _listComponent.Add(type);
            SetDirty();
            return type;
        }

        public void OnDestroy()
        {
            // 删除掉所有相关的线 清除相关对象的线信息
            foreach (LinkData linkData in mapLinkData.Values)
            {

                // Each neighbour drops its link to this object before the local map is cleared;
                // enumerating the map is fine because RemoveLink changes the neighbour's map, not
                // this one.
                linkData.linkObject.RemoveLink(this);
            }
            mapLinkData.Clear();

            // 清除组件
            foreach (var comp in _listComponent)
            {
                comp.OnDestroy();
            }

            // 清除父子节点间引用
            if (_parent != null)
            {
                _parent.RemoveChild(this);
            }

            //移除物理摩擦碰撞
            Object.Destroy(physicHelper);
            // Object.Destroy removes the helper and Rigidbody at the end of Unity's current frame,
            // not at once; the GameObject itself is not destroyed here.
            Object.Destroy(UnityRigidbody);
        }

        public void RemoveComponent(MechanicComponent com)
        {
            foreach (MechanicComponent component in _listComponent)
            {
                if (component == com)
                {
                    component.OnDestroy();
                    // Breaking right after Remove keeps the foreach from continuing over the
                    // modified list; the dirty flag is set even when com is not found.
                    _listComponent.Remove(component);
                    break;
                }
            }
            SetDirty();
        }

        /// <summary>
        /// Returns the first component assignable to T, so a base type matches a derived component;
        /// null when there is none.
        /// </summary>
        public T GetComponent<T>() where T : MechanicComponent
        {
            foreach (MechanicComponent component in _listComponent)
            {
                if (component is T)
                {
                    return component as T;
                }
            }
            return null;
        }
        #endregion 组件操作

        #region 基础属性获取
        public bool IsStatic()
        {
            return _isStatic;
        }

        public void SetMass(float mass)
        {
            _mass = mass;
            SetDirty();
        }

        /// <summary>
        /// Recursive over all descendants: own 2 with children of 3 and -1 gives 5 plus MAXMASS.
        /// </summary>
        public virtual float GetMass()
        {
            float mass = _mass < 0 ? MechanicEngineConfig.MAXMASS : _mass;

            foreach (MechanicObject child in _setChildren)
            {
                mass += child.GetMass();
            }
            return mass;
        }

        public void SetCenterOfMass(Vector3 cog)
        {
            UnityRigidbody.centerOfMass = cog;
        }

        public void ResetCenterOfMass()
        {
            UnityRigidbody.ResetCenterOfMass();
        }

        public Vector3 GetFinalForce()
        {
            if (_forceAnalysis == null)
            {
                return Vector3.zero;
            }
            return _forceAnalysis.GetFinalForce();
        }

        /// <summary>
        /// Components update only while enabled, in the order they were added.
        /// </summary>
        internal void Update(float dt)
        {
            if (!_isEnable)
            {
                return;
            }

            foreach (MechanicComponent com in _listComponent)
            {
                com.Update(dt);
            }
        }

        /// <summary>
        /// Clears both directions on this object's own LinkData entries only.
        /// </summary>
        internal void ResetLinkForce()
        {
            foreach (LinkData linkData in mapLinkData.Values)
            {
                linkData.linkForceFromLinkObject = Vector3.zero;
                linkData.linkForceToLinkObject = Vector3.zero;
            }
        }

        /// <summary>
        /// Walks up to the root, since each ancestor's mass includes this object's.
        /// </summary>
        internal void SetDirty()
        {
            _isDirty = true;
            if (_parent != null)
            {
                _parent.SetDirty();
            }
        }

        internal bool IsDirty()
        {
            return _isDirty;
        }

        /// <summary>
        /// Called by ForceAnalysis at the end of each calculation; after this, neighbours reuse the
        /// stored link forces.
        /// </summary>
        internal void CalculateFinalForceFinish()
        {
            _isDirty = false;
        }

        internal ForceAnalysis GetForceAnalysis()
        {
            return _forceAnalysis;
        }

        internal void SetForceAnalysis(ForceAnalysis forceAnalysis)
        {
            _forceAnalysis = forceAnalysis;
        }


        internal void AddLinkObject(LinkData linkData)
        {
            // Indexer assignment replaces any existing link to the same neighbour instead of
            // throwing.
            mapLinkData[linkData.linkObject] = linkData;
            SetDirty();
        }

        internal void RemoveLink(MechanicObject linkObject)
        {
            if (mapLinkData.ContainsKey(linkObject))
            {
                mapLinkData.Remove(linkObject);
                SetDirty();
            }
        }

        internal int GetLinkObjectCount()
        {
            return mapLinkData.Count;
        }

        /// <summary>
        /// Returns a live view of the dictionary: adding or removing links while a caller
        /// enumerates it throws InvalidOperationException.
        /// </summary>
        internal ICollection<MechanicObject> GetLinkObjects()
        {
            return mapLinkData.Keys;
        }

        /// <summary>
        /// Live view of the dictionary, as with GetLinkObjects.
        /// </summary>
        internal ICollection<LinkData> GetLinkData()
        {
            return mapLinkData.Values;
        }

        /// <summary>
        /// Null when there is no link to forceObject.
        /// </summary>
        internal LinkData GetLinkData(MechanicObject forceObject)
        {
            if (mapLinkData.ContainsKey(forceObject))
            {
                return mapLinkData[forceObject];
            }
            return null;
        }

        /// <summary>
        /// 判断传进来的go是不是在当前UnityObject节点树下
        /// </summary>
        internal bool IsContains(GameObject go)
        {
            return IsUnityObjectContains(UnityObject.transform, go.transform);
        }

        /// <summary>
        /// Depth-first over the Transform hierarchy; true when check is cur or any of its
        /// descendants.
        /// </summary>
        private bool IsUnityObjectContains(Transform cur, Transform check)
        {
            if (cur == check)
            {
                return true;
            }
            foreach (Transform t in cur)
            {
                if (IsUnityObjectContains(t, check))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添加子节点，该子节点的质量算在父节点中
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        internal void AddChild(MechanicObject child)
        {
            // Null or already present children are ignored; only this object is marked dirty, and
            // that reaches its ancestors.
            if (child == null || _setChildren.Contains(child))
            {
                return;
            }

            _setChildren.Add(child);
            child.SetParent(this);
            SetDirty();
        }

        /// <summary>
        /// 设置父节点
        /// </summary>
        /// <param name="parent"></param>
        internal void SetParent(MechanicObject parent)
        {
            _parent = parent;
        }

        internal void RemoveFromParent()
        {
            if (_parent == null)
            {
                return;
            }

            // RemoveChild clears _parent only when the parent's set holds this object, so the
            // assignment below covers the other case.
            _parent.RemoveChild(this);
            _parent = null;
        }

        /// <summary>
        /// 删掉子节点，不会删掉子节点的父节点
        /// </summary>
        /// <param name="child"></param>
        internal void RemoveChild(MechanicObject child)
        {
            if (child == null || !_setChildren.Contains(child))
            {
                return;
            }
            _setChildren.Remove(child);
            // The child's own dirty flag is left as it was; only this object's chain is marked.
            child._parent = null;
            SetDirty();
        }

        internal HashSet<MechanicObject> GetChildren()
        {
            return _setChildren;
        }

        internal int GetChildCount()
        {
            return _setChildren.Count;
        }

        internal MechanicObject GetParent()
        {
            return _parent;
        }

        /// <summary>
        /// At most one force per type: an existing instance of T or a subclass is returned instead
        /// of adding another.
        /// </summary>
        internal T AddForce<T>() where T : Force, new()
        {
            T t = GetForce<T>();
            if (t == null)
            {
                t = new T();
                t.SetOwner(this);
                _listForce.Add(t);
            }
            return t;
        }

        internal void RemoveForce(Force force)
        {
            if (_listForce.Contains(force))
            {
                _listForce.Remove(force);
            }
        }

        /// <summary>
        /// Plain sum over every force in the list, Gravity included; link forces are kept on
        /// LinkData instead.
        /// </summary>
        internal Vector3 GetForceExceptLink()
        {
            Vector3 force = Vector3.zero;
            foreach (Force f in _listForce)
            {
                force += f.GetForce();
            }
            return force;
        }

        internal T GetForce<T>() where T : Force
        {
            foreach (Force force in _listForce)
            {
                if (force is T)
                {
                    return force as T;
                }
            }
            return null;
        }

        /// <summary>
        /// Changes the value of the single ApplyForce, creating it on first use; the dirty flag is
        /// not set.
        /// </summary>
        public void SetApplyForce(Vector3 applyForce)
        {
            ApplyForce apply = GetForce<ApplyForce>();
            if (apply == null)
            {
                apply = AddForce<ApplyForce>();
            }
            apply.SetForce(applyForce);
        }

        public Vector3 GetPosition()
        {
            return UnityObject.transform.position;
        }
        #endregion 基础属性获取
    }
}
