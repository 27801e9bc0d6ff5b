/*
 * Links the owner's rigidbody to a target ForceObject with a ConfigurableJoint that fixes two
 * anchor points together and leaves rotation free under a slerp drive whose stiffness follows
 * LockRotation. ConnectTarget builds or reuses the joint, rescales masses through UnityJointHelper
 * and registers the link with VLabEntityLinkMgr. BreakConnection undoes these steps and wakes both
 * bodies. OnInit must run first, since ConnectTarget uses forceObject and jointHelper.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// unity引擎实现的物体连接
    /// </summary>
    public class UnityHookLinkComponent : HookLinkComponent
    {
        UnityRigidbodyComponent rigidbodyComp;
        Rigidbody UnityRigidbody;
        private ConfigurableJoint configJoint;
        private bool _lock_rotation = false;
        /// <summary>
        /// An unchanged value does nothing. A change reaches the slerp drive only while a joint has
        /// a connected body; otherwise it is just stored, and ConnectTarget applies it.
        /// </summary>
        public override bool LockRotation
        {
            get => _lock_rotation;
            set
            {
                if (value != _lock_rotation)
                {
                    _lock_rotation = value;
                    if (configJoint != null && configJoint.connectedBody != null)
                    {
                        if (_lock_rotation)
                        {
                            // The stiff drive (spring 50, damper 1) pulls the hooked body back
                            // toward targetRotation, while the weak 0.01 drive below lets it swing
                            // almost freely.
                            configJoint.slerpDrive = new JointDrive
                            {
                                positionSpring = 50,
                                positionDamper = 1,
                                maximumForce = float.MaxValue,
                            };
                        }
                        else
                        {
                            configJoint.slerpDrive = new JointDrive
                            {
                                positionSpring = 0.01f,
                                positionDamper = 0.01f,
                                maximumForce = float.MaxValue,
                            };
                        }
                    }
                }
            }
        }
        
        private UnityJointHelper jointHelper;
        internal override void OnInit(ForceObject owner)
        {
            base.OnInit(owner);

            rigidbodyComp = owner.GetComponent<UnityRigidbodyComponent>();
            if (rigidbodyComp == null)
                rigidbodyComp = owner.AddComponent<UnityRigidbodyComponent>();
            UnityRigidbody = rigidbodyComp.UnityRigidbody;
            // ConnectTarget also applies Constants.JOINT_SOLVER_ITERATIONS to the target body, so
            // both ends of the joint are solved with the same number of passes.
            UnityRigidbody.solverIterations = Constants.JOINT_SOLVER_ITERATIONS;

            jointHelper = owner.UnityObject.GetComponent<UnityJointHelper>();
            if(jointHelper == null)
            {
                jointHelper = owner.UnityObject.AddComponent<UnityJointHelper>();
            }
        }
        private ForceObject connectedObject;
        public override void BreakConnection()
        {
            if (configJoint == null)
                return;
            //unity弹簧连接关系
            var con = configJoint.connectedBody;
            // Detaches and wakes the former body before Destroy, because Unity removes the
            // component only later in the frame; waking it lets the body react at once instead of
            // staying asleep.
            if (con != null)
            {
                configJoint.connectedBody = null;
                con.WakeUp();
            }
            GameObject.Destroy(configJoint);
            configJoint = null;
            //这里是得手动处理力传递，首先force弹簧会唤醒，就能够处理运动过程中的力传递
            if (connectedObject != null)
            {
                // Removes the entity link registered in ConnectTarget; when nothing was connected,
                // connectedObject is null and this step is skipped.
                VLabEntityLinkModule.VLabEntityLinkMgr.instance.RemoveEntityLink(this.forceObject.EntityGO, connectedObject.EntityGO);
                connectedObject.WakeUp();
                connectedObject = null;
            }
        }
        /// <summary>
        /// 连接至目标
        /// </summary>
        /// <param name="target">另一端钩子会钩住的物体</param>
        /// <param name="targetPosition">目标上的连接点</param>
        /// <param name="selfPosition">自身的连接点</param>
        /// <returns></returns>
        public override bool ConnectTarget(ForceObject target, Vector3 targetPosition, Vector3 selfPosition)
        {
            if (configJoint == null)
            {
                // The joint is created once and then reused, so a second ConnectTarget retargets
                // the same joint instead of adding another.
                configJoint = forceObject.UnityObject.AddComponent<ConfigurableJoint>();
                configJoint.enableCollision = false;
                configJoint.autoConfigureConnectedAnchor = false;
                configJoint.enablePreprocessing = false;
            }
            var crigidbodyComp = target.GetComponent<UnityRigidbodyComponent>();

            // A target without a UnityRigidbodyComponent or Unity Rigidbody returns false and
            // leaves connectedObject and the entity links unchanged.
            if (crigidbodyComp != null && crigidbodyComp.UnityRigidbody != null)
            {
                crigidbodyComp.UnityRigidbody.solverIterations = Constants.JOINT_SOLVER_ITERATIONS;
                configJoint.connectedBody = crigidbodyComp.UnityRigidbody;
                // anchor is in this body's local space and connectedAnchor is in the target's; for
                // example, selfPosition (0, -0.5, 0) joins the target's point half a unit below
                // this object's pivot.
                configJoint.anchor = selfPosition;
                configJoint.connectedAnchor = targetPosition;

                // Locked linear axes with free angular axes make the link act like a ball joint at
                // the anchors.
                configJoint.xMotion = ConfigurableJointMotion.Locked;
                configJoint.yMotion = ConfigurableJointMotion.Locked;
                configJoint.zMotion = ConfigurableJointMotion.Locked;
                configJoint.angularXMotion = ConfigurableJointMotion.Free;
                configJoint.angularYMotion = ConfigurableJointMotion.Free;
                configJoint.angularZMotion = ConfigurableJointMotion.Free;
                configJoint.rotationDriveMode = RotationDriveMode.Slerp;
                configJoint.targetRotation = Quaternion.Euler(0, 0, 0);
                if (_lock_rotation)
                {
                    configJoint.slerpDrive = new JointDrive
                    {
                        positionSpring = 50,
                        positionDamper = 1,
                        maximumForce = float.MaxValue,
                    };
                }
                else
                {
                    configJoint.slerpDrive = new JointDrive
                    {
                        positionSpring = 0.01f,
                        positionDamper = 0.01f,
                        maximumForce = float.MaxValue,
                    };
                }
                // Projection moves the bodies back when the joint's positional error passes 0.1
                // units, which keeps a heavy load from visibly stretching the link.
                configJoint.projectionMode = JointProjectionMode.PositionAndRotation;
                configJoint.projectionDistance = 0.1f;

                connectedObject = target;
                // Runs after connectedBody is set, because the helper reads each joint's connected
                // body to pick mass scales.
                jointHelper.UpdateMassScales();
                VLabEntityLinkModule.VLabEntityLinkMgr.instance.AddEntityLink(this.forceObject.EntityGO, target.EntityGO);
                return true;
            }
            return false;
        }
        internal override void OnDestroy()
        {
        }

        internal override void OnDisable()
        {
        }

        internal override void OnEnable()
        {
        }

        internal override void OnFixedUpdate(float dt)
        {
        }

        internal override void WakeUp()
        {
            //force spring obj awake
            if (UnityRigidbody != null)
            {
                UnityRigidbody.WakeUp();
            }
            if (configJoint != null&&configJoint.connectedBody!=null)
            {
                configJoint.connectedBody.WakeUp();
            }
        }

    }

    /// <summary> 这个脚本是用来赋值两个物体刚体之间的质量关系
    /// </summary>
    class UnityJointHelper : MonoBehaviour
    {

        /// <summary>
        /// Walks root and every descendant. For each Joint with a connected body, a mass ratio
        /// above 10 or below 0.1 sets massScale to that ratio with connectedMassScale 1; otherwise
        /// both are 1. For example, 50 over 2 gives massScale 25, while 3 over 2 gives 1.5 and
        /// leaves both at 1.
        /// </summary>
        private void Apply(Transform root)
        {
            foreach (var ele in root.GetComponents<Joint>())
            {
                if (ele && ele.connectedBody)
                {
                    float m1 = root.GetComponent<Rigidbody>().mass;
                    float m2 = ele.connectedBody.mass;
                    float massRatio = m1 / m2;
                    if (massRatio > 10 || massRatio < 0.1)
                    {
                        ele.massScale = m1 / m2;
                        ele.connectedMassScale = 1f;
                    }
                    else
                    {
                        ele.massScale = 1f;
                        ele.connectedMassScale = 1f;
                    }
                }
            }
            for (int idx = 0; idx < root.childCount; ++idx)
            {
                Apply(root.GetChild(idx));
            }
        }

        public void Start()
        {
            Apply(transform);
        }
        /// <summary> 提供给外部调用的接口 </summary>
        public void UpdateMassScales()
        {
            Apply(transform);
        }
    }
}
