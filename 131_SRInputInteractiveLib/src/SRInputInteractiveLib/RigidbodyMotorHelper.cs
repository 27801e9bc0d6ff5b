/*
 * Moves a GameObject toward a target position set from outside, using force, velocity or a joint.
 * Init must run first: it looks up the object's Rigidbody and, in Joint mode, builds a kinematic
 * helper body joined to it. With no Rigidbody, SetTargetPosition moves the transform directly.
 * Otherwise FixedUpdate applies the stored target on each physics step.
 */
using UnityEngine;

namespace SRInputInteractiveLib
{
    class RigidbodyMotorHelper : MonoBehaviour
    {
        MoveMode mode = MoveMode.Joint;

        Vector3 targetposition;

        GameObject motor_gameobject;
        Rigidbody target_rigidbody;
        Rigidbody motor_rigidbody;

        /// <summary>
        /// Set only by Init, and only when a Rigidbody is found. While false, the target is applied
        /// to the transform at once instead of in FixedUpdate.
        /// </summary>
        bool useRigidbody = false;

        internal void SetTargetPosition(Vector3 pos)
        {
            targetposition = pos;
            if (!useRigidbody)
                gameObject.transform.position = pos;
        }

        internal enum MoveMode
        {
            Force,
            Velocity,
            Joint,
        }

        internal void Init(MoveMode mode)
        {
            this.mode = mode;

            target_rigidbody = gameObject.GetComponent<Rigidbody>();
            if (target_rigidbody == null)
                return;

            useRigidbody = true;

            if (mode == MoveMode.Joint)
            {
                motor_gameobject = new GameObject("RigidbodyMoveMotor");
                // The helper is parented to the target's parent, not to the target, so it isn't
                // carried along by the body it pulls. For the same reason, OnDestroy has to remove
                // it separately.
                motor_gameobject.transform.parent = gameObject.transform.parent;
                motor_gameobject.transform.position = gameObject.transform.position;
                motor_gameobject.transform.rotation = gameObject.transform.rotation;

                motor_rigidbody = motor_gameobject.AddComponent<Rigidbody>();
                motor_rigidbody.isKinematic = true;
                motor_rigidbody.mass = 0.01f;

                ConfigurableJoint joint = motor_gameobject.AddComponent<ConfigurableJoint>();
                // Auto-configure is off and both anchors are zero, so the linear drives pull the
                // target's origin onto the helper's origin while rotation stays locked.
                joint.autoConfigureConnectedAnchor = false;
                joint.anchor = Vector3.zero;
                joint.connectedAnchor = Vector3.zero;
                joint.xMotion = ConfigurableJointMotion.Free;
                joint.yMotion = ConfigurableJointMotion.Free;
                joint.zMotion = ConfigurableJointMotion.Free;

                JointDrive spring = new JointDrive() { positionSpring = 1000.0f, positionDamper = 100.0f, maximumForce = 10000 };
                joint.xDrive = spring;
                joint.yDrive = spring;
                joint.zDrive = spring;

                joint.angularXMotion = ConfigurableJointMotion.Locked;
                joint.angularYMotion = ConfigurableJointMotion.Locked;
                joint.angularZMotion = ConfigurableJointMotion.Locked;

                joint.connectedBody = target_rigidbody;
            }
        }


        void OnDestroy()
        {
            if(motor_gameobject!=null)
                Destroy(motor_gameobject);
        }

        void FixedUpdate()
        {
            if (!isActiveAndEnabled)
                return;

            if (target_rigidbody != null)
            {
                // Kinematic bodies ignore forces and velocity, so they are moved straight to the
                // target whatever the mode.
                if (target_rigidbody.isKinematic)
                {
                    target_rigidbody.MovePosition(targetposition);
                    return;
                }
                if (mode == MoveMode.Force)
                {
                    // The gap divided by 0.05 s gives the wanted velocity. For example, being 0.1
                    // units off asks for 2 units/s, and AccelerateTo limits the push to 100
                    // units/s².
                    Vector3 a = (targetposition - transform.position) / 0.05f;
                    target_rigidbody.AccelerateTo(a, 100.0f);
                }
                else if (mode == MoveMode.Velocity)
                {
                    Vector3 diff = targetposition - transform.position;
                    // This velocity closes the whole gap in one step: 0.1 units off with a 0.02 s
                    // step gives 5 units/s.
                    target_rigidbody.velocity = diff / Time.fixedDeltaTime;
                }
                else if (mode == MoveMode.Joint)
                {
                    motor_rigidbody.MovePosition(targetposition);
                }
            }
        }
    }

    public static class RigidbodyExtension
    {
        /// <summary>
        /// Computes the acceleration that would reach targetVelocity within one physics step, then
        /// clamps its length to maxAccel. For example, starting at rest with a target of 4 units/s
        /// and a 0.02 s step gives 200, which is cut to 100 in the same direction.
        /// ForceMode.Acceleration makes the result independent of mass.
        /// </summary>
        public static void AccelerateTo(this Rigidbody body, Vector3 targetVelocity, float maxAccel)
        {
            Vector3 accel = targetVelocity - body.velocity;

            Vector3 accel2 = accel / Time.fixedDeltaTime;

            if (accel2.sqrMagnitude > maxAccel * maxAccel)
                accel2 = accel2.normalized * maxAccel;

            body.AddForce(accel2, ForceMode.Acceleration);
        }
    }
}
