/*
 * Builds a procedural UltimateRope between two child objects of the owning force object, and can
 * pin either rope end to another rigidbody with a joint. OnInit runs first and gets or adds the
 * owner's rigidbody component and joint helper. InitRope checks the paths and sizes, adds
 * rigidbodies to the end objects, then generates the rope and leaves it frozen. Most later calls
 * pass through CheckRope, so they do nothing until InitRope has produced a rope. The rope, its
 * single end node and the two end joints are shared state that the resize, connect, break and
 * delete methods read and replace.
 */
using System.Collections.Generic;
using Tomato.ForceEngine;
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// 终极绳索组件。和Rigidbody一起使用
    /// </summary>
    public class UltimateRopeLinkComponent : RopeLinkComponent
    {
        /// <summary>
        /// The owner's rigidbody component, reused if present or added in OnInit; OnFixedUpdate
        /// moves its rigidbody.
        /// </summary>
        private UnityRigidbodyComponent rigidbodyComp;
        private Rigidbody UnityRigidbody;
        /// <summary>
        /// Lives on the owner's GameObject; the connect methods call UpdateMassScales on it once a
        /// joint is attached.
        /// </summary>
        private UnityJointHelper jointHelper;
        private Transform BodyObj;
        private Transform StartObj;
        private Transform EndObj;

        /// <summary>
        /// Rigidbodies on the start and end objects; their colliders are excluded from link
        /// collisions and they are destroyed in DeleteRope.
        /// </summary>
        private Rigidbody _snodeRigi;
        private Rigidbody _enodeRigi;
        /// <summary>
        /// At most one joint per rope end; a non-null field means that end is connected, so a
        /// second connect is refused.
        /// </summary>
        private ConfigurableJoint SNodeconfigJoint;
        private ConfigurableJoint ENodeconfigJoint;
        /// <summary>
        /// Kept so CreateStartEndNodeConfigJoint can find the end objects again by path when a
        /// connection is made.
        /// </summary>
        private string _sPath;
        private string _ePath;
        private UltimateRope rope;
        /// <summary>
        /// Kept so SetRopeLength can change its length and link count and hand it back to the rope.
        /// </summary>
        private UltimateRope.RopeNode endNode;
        /// <summary>
        /// 初始化操作，比如添加依赖的组件
        /// </summary>
        internal override void OnInit(ForceObject owner)
        {
            base.OnInit(owner);
            // Reuses an existing rigidbody component so the owner never ends up with two.
            rigidbodyComp = owner.GetComponent<UnityRigidbodyComponent>();
            if (rigidbodyComp == null)
            {
                rigidbodyComp = owner.AddComponent<UnityRigidbodyComponent>();
            }
            
            UnityRigidbody = rigidbodyComp.UnityRigidbody;
            jointHelper = owner.UnityObject.GetComponent<UnityJointHelper>();
            if (jointHelper == null)
            {
                jointHelper = owner.UnityObject.AddComponent<UnityJointHelper>();
            }
        }
        /// <summary>
        /// 初始化绳索
        /// </summary>
        /// <param name="_startpath">起点节点路径(只允许定义为子物体)</param>
        /// <param name="_endpath">终点节点路径(只允许定义为子物体)</param>
        /// <param name="_body">绳索物体路径(只允许定义为子物体)</param>
        /// <param name="_matpath">材质路径</param>
        /// <param name="_maxLength">长度 0.1M ~ 10M</param>
        /// <param name="_radius">半径 0.001M ~ 0.05M</param>
        public override void InitRope(string _startpath, string _endpath, string _body, string _matpath, float _maxLength,
            float _radius)
        {
            _sPath = _startpath;
            _ePath = _endpath;
            // Transform.Find resolves paths relative to the owner, so only descendants can be
            // found.
            BodyObj = forceObject.UnityObject.transform.Find(_body);
            if (null == BodyObj)
            {
                Debug.LogError($"未找到BODYPATH = {_body}的路径");
                return;
            }

            StartObj = forceObject.UnityObject.transform.Find(_startpath);
            if (null == StartObj)
            {
                Debug.LogError($"未找到STARTPATH = {_startpath}的路径");
                return;
            }

            EndObj = forceObject.UnityObject.transform.Find(_endpath);
            if (null == EndObj)
            {
                Debug.LogError($"未找到ENDPATH = {_endpath}的路径");
                return;
            }

            // On any failed check the method returns before the rope is created, so rope stays
            // null and CheckRope rejects later calls.
            if (_radius < 0.001f || _radius > 0.05f)
            {
                Debug.LogError($"绳索半径必须在0.001~0.05之间，{_radius}");
                return;
            }

            if (_maxLength < 0.1f || _maxLength > 10f)
            {
                Debug.LogError($"绳索长度必须在0.1~10之间，{_maxLength}");
                return;
            }

            // Each end object gets a light, heavily damped rigidbody, which the end joints and the
            // collision filtering rely on.
            _snodeRigi = InitStartEndNodeRigidbody(StartObj.gameObject);
            _enodeRigi = InitStartEndNodeRigidbody(EndObj.gameObject);

            rope = BodyObj.gameObject.AddComponent<UltimateRope>();
            rope.RopeType = UltimateRope.ERopeType.Procedural; //绳索类型，这里采用程序自动生成
            rope.RopeStart = StartObj.gameObject;
            // The rope runs from RopeStart to this single node, so one node describes the whole
            // rope.
            endNode = new UltimateRope.RopeNode();
            endNode.goNode = EndObj.gameObject;
            endNode.fLength = _maxLength;
            // One link per 0.05 m of length: 2.0 m gives 40 links, 0.1 m gives 2 and 10 m gives
            // 200.
            endNode.nNumLinks = Mathf.RoundToInt(_maxLength / 0.05f);
            endNode.eColliderType = UltimateRope.EColliderType.Capsule;
            endNode.nColliderSkip = 0;
            rope.RopeNodes = new List<UltimateRope.RopeNode>() { endNode };
            // Links take the owner's layer, so they follow the same layer collision rules.
            rope.RopeLayer = forceObject.UnityObject.layer;
            rope.RopeDiameter = _radius;
            // Takes the material of the MeshRenderer at the given path, or null if the path is not
            // found.
            rope.RopeMaterial = GetMaterials(_matpath);
            rope.LinkMass = 0.05f;
            // 180 degrees on every axis lets each link joint rotate through its full range;
            // spring, damper and max force set how stiff the links are.
            rope.LinkJointAngularXLimit = 180f;
            rope.LinkJointAngularYLimit = 180f;
            rope.LinkJointAngularZLimit = 180f;
            rope.LinkJointSpringValue = 0.5f;
            rope.LinkJointDamperValue = 1f;
            rope.LinkJointMaxForceValue = 10f;
            // The rope is built and then frozen, so it does not simulate until FreezeRope(false)
            // is called.
            rope.Regenerate(false);
            rope.FreezeRope(true);

            // Runs after Regenerate so it covers the link colliders that exist under the body once
            // the links are built.
            IgnoreEndNodeCollisions();
        }
        /// <summary>
        /// 删除绳索
        /// </summary>
        public override void DeleteRope()
        {
            // Teardown goes in this order: end joints are detached and destroyed, then the end
            // rigidbodies, then the rope.
            if (SNodeconfigJoint != null)
            {
                SNodeconfigJoint.connectedBody = null;
                UnityEngine.Object.Destroy(SNodeconfigJoint);
            }

            if (ENodeconfigJoint != null)
            {
                ENodeconfigJoint.connectedBody = null;
                UnityEngine.Object.Destroy(ENodeconfigJoint);
            }


            if (_snodeRigi != null)
            {
                Object.Destroy(_snodeRigi);
            }

            if (_enodeRigi != null)
            {
                Object.Destroy(_enodeRigi);
            }

            // This guard lets DeleteRope run again, for example from OnDestroy after an explicit
            // call, without touching a deleted rope.
            if (rope == null || rope.Deleted)
            {
                return;
            }
            rope.DeleteRope(false, true);
            Object.Destroy(rope);
        }
        /// <summary>
        /// 设置绳索的半径
        /// </summary>
        /// <param name="value">0.001~0.05</param>
        public override void SetRopeRadius(float value)
        {
            if (!CheckRope())
            {
                return;
            }

            if (value < 0.001f || value > 0.05f)
            {
                Debug.LogError($"绳索半径必须在0.001~0.05之间，{value}");
                return;
            }
            // The diameter is stored on the rope and also applied to the existing links through
            // ChangeRopeDiameter.
            rope.RopeDiameter = value;
            rope.ChangeRopeDiameter(value, 1, 1);
        }
        /// <summary>
        /// 设置绳索长度
        /// </summary>
        /// <param name="value">0.1~10</param>
        public override void SetRopeLength(float value)
        {
            if (!CheckRope())
            {
                return;
            }

            if (value < 0.1f || value > 10f)
            {
                Debug.LogError($"绳索长度必须在0.1~10之间，{value}");
                return;
            }
            // The same end node is reused and put in a fresh list; after Regenerate the new link
            // colliders need their collisions with the end nodes ignored again.
            endNode.fLength = value;
            endNode.nNumLinks = Mathf.RoundToInt(value / 0.05f);
            rope.RopeNodes = new List<UltimateRope.RopeNode>() { endNode };
            rope.Regenerate(false);
            IgnoreEndNodeCollisions();
        }
        /// <summary>
        /// 设置绳索碰撞是否是触发器
        /// </summary>
        /// <param name="value">true设置为触发器</param>
        public override void SetColliderTrigger(bool value)
        {
        }
        /// <summary>
        /// 绳索起点物体断开连接
        /// </summary>
        public override void StartNodeBreakConnection()
        {
            if (!CheckRope())
            {
                return;
            }
            // The field is not cleared here; Unity's overloaded null check reports the joint as
            // null only once the deferred Destroy has run.
            if (SNodeconfigJoint != null)
            {
                SNodeconfigJoint.connectedBody = null;
                UnityEngine.Object.Destroy(SNodeconfigJoint);
                return;
            }
            Debug.LogWarning("绳索头部目前没有物体连接，不需要断开");
        }
        /// <summary>
        /// 绳索终点物体断开连接
        /// </summary>
        public override void EndNodeBreakConnection()
        {
            if (!CheckRope())
            {
                return;
            }
            if (ENodeconfigJoint != null)
            {
                ENodeconfigJoint.connectedBody = null;
                UnityEngine.Object.Destroy(ENodeconfigJoint);
                return;
            }
            Debug.LogWarning("绳索尾部目前没有物体连接，不需要断开");
        }

        /// <summary>
        /// 绳索起点物体连接
        /// </summary>
        public override bool StartNodeConnectTarget(ForceObject target, Vector3 targetPosition)
        {
            if (!CheckRope())
            {
                return false;
            }

            // Only one object can be attached to each end; the existing joint must be broken
            // first.
            if (SNodeconfigJoint != null)
            {
                Debug.LogWarning("绳索头部只能连接一个物体，当前已经有物体连接");
                return false;
            }

            // Targets without a UnityRigidbodyComponent are rejected and no joint is created.
            UnityRigidbodyComponent otherRb = target.GetComponent<UnityRigidbodyComponent>();
            if (otherRb != null)
            {
                // The joint goes on the start object, found again by its path; it is null if the
                // path no longer resolves.
                SNodeconfigJoint = CreateStartEndNodeConfigJoint(_sPath);
                if (SNodeconfigJoint == null)
                {
                    return false;
                }

                SNodeconfigJoint.connectedBody = otherRb.UnityRigidbody;
                // Anchor zero is the start object's origin; targetPosition is read in the target
                // rigidbody's local space because auto-configuration is off.
                SNodeconfigJoint.anchor = Vector3.zero;
                SNodeconfigJoint.connectedAnchor = targetPosition;
                // Mass scales are refreshed only after the new joint is attached.
                jointHelper.UpdateMassScales();
                return true;
            }

            return false;
        }
        /// <summary>
        /// 绳索终点物体连接
        /// </summary>
        public override bool EndNodeConnectTarget(ForceObject target, Vector3 targetPosition)
        {
            if (!CheckRope())
            {
                return false;
            }

            if (ENodeconfigJoint != null)
            {
                Debug.LogWarning("绳索尾部只能连接一个物体，当前已经有物体连接");
                return false;
            }

            UnityRigidbodyComponent otherRb = target.GetComponent<UnityRigidbodyComponent>();
            if (otherRb != null)
            {
                // Mirrors StartNodeConnectTarget, using the end path and the end joint field.
                ENodeconfigJoint = CreateStartEndNodeConfigJoint(_ePath);
                if (ENodeconfigJoint == null)
                {
                    return false;
                }

                ENodeconfigJoint.connectedBody = otherRb.UnityRigidbody;
                ENodeconfigJoint.anchor = Vector3.zero;
                ENodeconfigJoint.connectedAnchor = targetPosition;
                jointHelper.UpdateMassScales();
                return true;
            }

            return false;
        }

        public override void FreezeRope(bool freeze)
        {
            if (!CheckRope())
            {
                return;
            }
            rope.FreezeRope(freeze);
        }

        /// <summary>
        /// On each physics step, if the start object's world position has drifted from the owner's
        /// position by more than 0.01 m (squared distance 0.0001), the owner's rigidbody is moved
        /// there. A 0.005 m drift squares to 0.000025 and is ignored.
        /// </summary>
        internal override void OnFixedUpdate(float dt)
        {
            if (rope == null || rope.Deleted)
            {
                return;
            }

            Vector3 sp = forceObject.UnityObject.transform.position;//节点所在位置

            if ((StartObj.position - sp).sqrMagnitude > 0.0001f)
            {
                rigidbodyComp.UnityRigidbody.MovePosition(StartObj.position);
            }
        }

        internal override void OnEnable()
        {
        }

        internal override void OnDisable()
        {
        }

        internal override void OnDestroy()
        {
            // Destroying the component always tears the rope and its end joints down.
            DeleteRope();
        }
        //创建节点连接配置
        private ConfigurableJoint CreateStartEndNodeConfigJoint(string path)
        {
            var t = forceObject.UnityObject.transform.Find(path);
            if (t == null)
            {
                return null;
            }

            ConfigurableJoint joint = t.gameObject.AddComponent<ConfigurableJoint>();
            joint.enableCollision = false;
            // Auto-configuration is off so the connected anchor set by the caller is kept as
            // given.
            joint.autoConfigureConnectedAnchor = false;
            joint.enablePreprocessing = false;
            joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Locked;
            joint.zMotion = ConfigurableJointMotion.Locked;
            joint.angularXMotion = ConfigurableJointMotion.Free;
            joint.angularYMotion = ConfigurableJointMotion.Free;
            joint.angularZMotion = ConfigurableJointMotion.Free;
            // The slerp rotation drive, with spring 5, damper 1 and force capped at 10, gently
            // pulls the rotation toward its target.
            joint.slerpDrive = new JointDrive()
            {
                positionSpring = 5,
                positionDamper = 1,
                maximumForce = 10,
            };
            joint.rotationDriveMode = RotationDriveMode.Slerp;
            // Projection pulls the joint back into place once the separation passes 0.1 m.
            joint.projectionMode = JointProjectionMode.PositionAndRotation;
            joint.projectionDistance = 0.1f;
            return joint;
        }
        //初始化刚体
        private Rigidbody InitStartEndNodeRigidbody(GameObject go)
        {
            // An existing Rigidbody is reused, but its mass and drag values are always
            // overwritten.
            Rigidbody rig = go.GetComponent<Rigidbody>();
            if (null == rig)
            {
                rig = go.AddComponent<Rigidbody>();
            }

            rig.mass = 0.1f;
            rig.drag = 5;
            rig.angularDrag = 10;
            return rig;
        }

        /// <summary>
        /// Colliders of the start node, including inactive ones, are set to ignore every collider
        /// under the rope body, and then the end node's are, so the ends do not collide with their
        /// own links.
        /// </summary>
        private void IgnoreEndNodeCollisions()
        {
            // Passing true includes colliders on inactive children as well.
            var bodynodes = BodyObj.gameObject.GetComponentsInChildren<Collider>(true);
            ForceEngineMgr.Instance.IgnoreCollisions(
                _snodeRigi.gameObject.GetComponentsInChildren<Collider>(true), bodynodes, true);
            ForceEngineMgr.Instance.IgnoreCollisions(
                _enodeRigi.gameObject.GetComponentsInChildren<Collider>(true), bodynodes, true);
        }

        private Material GetMaterials(string path)
        {
            var target = forceObject.UnityObject.transform.Find(path);
            if (target)
            {
                // Renderer.material returns this renderer's own material instance, not the shared
                // asset.
                return target.gameObject.GetComponent<MeshRenderer>().material;
            }

            return null;
        }

        //检查绳索是否正常
        private bool CheckRope()
        {
            if (rope == null || rope.Deleted)
            {
                Debug.LogError("绳索组件未初始化");
                return false;
            }

            return true;
        }
        internal override void WakeUp()
        {
        }

    }
}
