// Part of the Unity engine stand-in (stubs/UnityEngine): what 131's motors and move components call on bodies, joints
// and rays (Rigidbody.velocity, MovePosition, AddForce with a mode, ConfigurableJoint and its drives,
// CharacterController.SimpleMove, Physics.Raycast overloads, RaycastHit.transform, Vector3.OrthoNormalize with a
// binormal). There is no physics world: a velocity and the joint's settings are kept as data, MovePosition puts the
// body there, SimpleMove moves by the motion asked for one second; rays hit colliders (PhysicsRaycastColliders.cs).
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public partial class Rigidbody
    {
        public Vector3 velocity;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            AddForce(force);
        }
    }

    public enum ConfigurableJointMotion
    {
        Locked = 0,
        Limited = 1,
        Free = 2
    }

    public struct JointDrive
    {
        public float positionSpring;
        public float positionDamper;
        public float maximumForce;
    }

    public partial class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion, yMotion, zMotion;
        public ConfigurableJointMotion angularXMotion, angularYMotion, angularZMotion;
        public JointDrive xDrive, yDrive, zDrive;
    }

    public partial class CharacterController
    {
        /// <summary>Moves by speed for one second's worth of the frame (gravity is not simulated).</summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(speed * Time.deltaTime);
            return true;
        }
    }

    public partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return CastNearest(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
    }

    public partial struct RaycastHit
    {
        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public partial struct Vector3
    {
        public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal)
        {
            OrthoNormalize(ref normal, ref tangent);
            binormal = Normalize(binormal - Project(binormal, normal) - Project(binormal, tangent));
        }
    }
}
