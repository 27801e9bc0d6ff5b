/*
 * Moves an object by velocity and acceleration through a hidden kinematic "motor" rigidbody that
 * is tied to the object's own Unity rigidbody by a ConfigurableJoint. The joint's spring drives
 * pull the object toward the motor, and its locked angular axes hold the object's rotation.
 * SetMotion builds the motor and makes the object's rigidbody non-kinematic, and each
 * OnFixedUpdate moves the motor to the next target. StopMotion and OnDestroy remove the motor and
 * restore the kinematic flag from UnityRigidbodyComponent.
 */
using RalvoRo.ForceEngine;
using UnityEngine;

namespace RalvoRo.ForceEngine {
    public class UnityMotionComponent : MotionComponent {
        /// <summary>
        /// Motion needs a UnityRigidbodyComponent on the same owner; one is added when none exists,
        /// and its Unity Rigidbody is cached.
        /// </summary>
        internal override void OnInit(ForceObject owner) {
            base.OnInit(owner);
            rigidbodyComp = owner.GetComponent<UnityRigidbodyComponent>();
            if (rigidbodyComp == null) {
                rigidbodyComp = owner.AddComponent<UnityRigidbodyComponent>();
            }
            UnityRigidbody = rigidbodyComp.UnityRigidbody;
        }

        internal override void OnDestroy() {
            DestroyMotor();
            if (UnityRigidbody != null) {
                UnityRigidbody.isKinematic = rigidbodyComp.IsRigidbodyKinematic;
            }
        }

        internal override void OnDisable() {
            isEnabled = false;
        }

        internal override void OnEnable() {
            isEnabled = true;
        }

        internal override void OnFixedUpdate(float dt) {
            if (!isEnabled) {
                return;
            }

            // The step returns before clearing position_reset when no motor exists, so a
            // MoveToPosition request stays pending until SetMotion builds one.
            if (UnityRigidbody == null || motor_rigidbody == null) {
                return;
            }

            // Time accumulates while moves are too small to apply. The offset is in the object's
            // local space, so TransformPoint turns it into a world target that follows the
            // object's rotation and scale.
            if (!position_reset) {
                delta_time += dt;
                Vector3 nextPosChanged = current_velocity * delta_time + 0 * acceleration * delta_time * delta_time;

                // 应用距离给下一时刻位置，这里考虑到当前物体的旋转的影响
                next_position = forceObject.UnityObject.transform.TransformPoint(nextPosChanged);
            }

            // A move is applied only when the target is more than 1 mm from the last motor
            // position (squared distance above 1e-6). At dt 0.02 and speed 0.015, three steps give
            // 0.0009 m (squared 8.1e-7). The fourth gives 0.0012 m (squared 1.44e-6), and the
            // motor moves.
            if ((next_position - current_position).sqrMagnitude > 1e-6f) {
                motor_rigidbody.MovePosition(next_position);
                current_position = next_position;

                // Velocity gains acceleration times the time the move covered, and delta_time then
                // starts again from zero.
                if (acceleration.sqrMagnitude > 1e-6f) {
                    current_velocity += acceleration * delta_time;
                }

                delta_time = 0;
            }

            // A MoveToPosition target lasts one step; the next step goes back to the
            // velocity-based target.
            position_reset = false;
        }

        /// <summary>
        /// Both positions are reset to the object's current position, so the first step measures
        /// from there. The rigidbody is made non-kinematic so the joint can move it. connectedBody
        /// is set after SetupMotor because the joint exists only then.
        /// </summary>
        public override bool SetMotion(Vector3 vel, Vector3 acc) {
            if (UnityRigidbody == null) {
                return false;
            }

            current_velocity = vel;
            acceleration = acc;
            current_position = forceObject.UnityObject.transform.position;
            next_position = forceObject.UnityObject.transform.position;

            isEnabled = true;
            UnityRigidbody.isKinematic = false;
            SetupMotor();
            motor_joint.connectedBody = UnityRigidbody;

            return true;
        }

        public override bool StartMotion(Vector3 vel, Vector3 acc) {
            return SetMotion(vel, acc);
        }

        public override bool ChangeMotion(Vector3 vel, Vector3 acc) {
            if (!isEnabled || UnityRigidbody == null) {
                return false;
            }

            current_velocity = vel;
            acceleration = acc;

            return true;
        }

        /// <summary>
        /// Removes the motor, restores the kinematic flag from IsRigidbodyKinematic and zeroes both
        /// vectors. isEnabled becomes false, so ChangeMotion fails until SetMotion runs again.
        /// </summary>
        public override bool StopMotion() {
            if (UnityRigidbody == null) {
                return false;
            }

            DestroyMotor();
            UnityRigidbody.isKinematic = rigidbodyComp.IsRigidbodyKinematic;

            current_velocity = Vector3.zero;
            acceleration = Vector3.zero;
            isEnabled = false;

            return true;
        }

        public override bool MoveToPosition(Vector3 position) {
            if (UnityRigidbody == null) {
                return false;
            }

            next_position = position;

            position_reset = true;

            return true;
        }

        internal override void WakeUp() {
        }

        /// <summary>
        /// The motor object is created once and reused. Each call puts it under the object's parent
        /// and copies the object's position and rotation, so the joint starts with no extension.
        /// </summary>
        private void SetupMotor() {
            if (motor_gameobject == null) {
                motor_gameobject = new GameObject("RigidbodyMotorObject");

                motor_rigidbody = motor_gameobject.AddComponent<Rigidbody>();
                motor_joint = motor_gameobject.AddComponent<ConfigurableJoint>();
            }

            motor_gameobject.transform.parent = forceObject.UnityObject.transform.parent;
            motor_gameobject.transform.position = forceObject.UnityObject.transform.position;
            motor_gameobject.transform.rotation = forceObject.UnityObject.transform.rotation;

            // rigidbody
            motor_rigidbody.isKinematic = true;
            motor_rigidbody.mass = 0.01f;

            //configurable joint
            motor_joint.autoConfigureConnectedAnchor = false;
            // Automatic anchor setup is off and both anchors are zero, so the drives pull the
            // object's origin onto the motor's origin.
            motor_joint.anchor = Vector3.zero;
            motor_joint.connectedAnchor = Vector3.zero;

            // 平动
            motor_joint.xMotion = ConfigurableJointMotion.Free;
            motor_joint.yMotion = ConfigurableJointMotion.Free;
            motor_joint.zMotion = ConfigurableJointMotion.Free;

            //force = springCoefficient * extension + damperCoefficient * extensionRate
            //where extension is the current extension or compression and extensionRate 
            //is the speed at which the spring is stretching or compressing.
            JointDrive jd = new JointDrive();
            // With spring 1e4 and damper 100, a 0.01 m gap at rest gives 1e4 * 0.01 = 100 N; the
            // drive force is capped at 1e4.
            jd.positionSpring = 1e4f;
            jd.positionDamper = 100f;
            jd.maximumForce = 1e4f;

            motor_joint.xDrive = jd;
            motor_joint.yDrive = jd;
            motor_joint.zDrive = jd;

            // 转动
            motor_joint.angularXMotion = ConfigurableJointMotion.Locked;
            motor_joint.angularYMotion = ConfigurableJointMotion.Locked;
            motor_joint.angularZMotion = ConfigurableJointMotion.Locked;

            motor_joint.massScale = 0.01f;
            motor_joint.connectedMassScale = 1;
        }

        /// <summary>
        /// The references are nulled even when nothing was destroyed, so SetupMotor builds a fresh
        /// motor next time and OnFixedUpdate stops at its null check meanwhile.
        /// </summary>
        private void DestroyMotor() {
            if (motor_gameobject != null) {
                GameObject.Destroy(motor_gameobject);
            }
            motor_gameobject = null;
            motor_rigidbody = null;
            motor_joint = null;
        }

        private UnityEngine.Vector3 current_velocity = Vector3.zero;
        private Vector3 acceleration = Vector3.zero;
        private Vector3 current_position = Vector3.zero;
        private Vector3 next_position = Vector3.zero;

        private Rigidbody UnityRigidbody;
        private UnityRigidbodyComponent rigidbodyComp;

        private bool position_reset = false;
        private bool isEnabled = false;

        private GameObject motor_gameobject;
        private Rigidbody motor_rigidbody;
        private ConfigurableJoint motor_joint;

        private float delta_time = 0;
    }
}
