// Part of the Unity engine stand-in (stubs/UnityEngine): physic materials and the hand-stepped physics world that
// 147's force engine drives (Physics.autoSimulation off, Physics.Simulate(dt) from its FixedUpdate); the frames' fixed
// steps send only the trigger messages while autoSimulation is on.
namespace UnityEngine
{
    public enum PhysicMaterialCombine
    {
        Average = 0,
        Multiply = 1,
        Minimum = 2,
        Maximum = 3
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public PhysicMaterialCombine bounceCombine;
        public PhysicMaterialCombine frictionCombine;

        public PhysicMaterial() { }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }
}

namespace UnityEngine
{
    public struct SoftJointLimit
    {
        public float limit;
        public float bounciness;
        public float contactDistance;
    }

    public partial class ConfigurableJoint
    {
        /// <summary>How far a Limited linear motion may take the anchors apart.</summary>
        public SoftJointLimit linearLimit;
    }
}

namespace UnityEngine
{
    public enum RotationDriveMode
    {
        XYAndZ = 0,
        Slerp = 1
    }

    public enum JointProjectionMode
    {
        None = 0,
        PositionAndRotation = 1
    }

    /// <summary>What joins a body to another (or to a world point when connectedBody is null).</summary>
    public partial class Joint : Component
    {
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public Rigidbody connectedBody;
        public bool enableCollision;
        public bool enablePreprocessing = true;
        public float massScale = 1f;
        public float connectedMassScale = 1f;
    }

    public partial class ConfigurableJoint
    {
        public JointDrive slerpDrive;
        public RotationDriveMode rotationDriveMode;
        public JointProjectionMode projectionMode;
        public float projectionDistance = 0.1f;
        public Quaternion targetRotation = Quaternion.identity;
    }

    public partial class Collider
    {
        public PhysicMaterial sharedMaterial;
    }

    public partial class Rigidbody
    {
        public int solverIterations = 6;
        public float maxDepenetrationVelocity = 1e10f;

        /// <summary>Bodies never sleep here; waking is kept as a count.</summary>
        public void WakeUp()
        {
            wakeUps++;
        }

        internal int wakeUps;
    }

    /// <summary>
    /// The physics world, stepped by Simulate (the player loop does not step it by itself, whatever autoSimulation
    /// says). A step moves every non-kinematic body of an active object under gravity and the forces added since the
    /// last step (semi-implicit Euler, drag, frozen axes), then solves the joints of ConfigurableJoint (Locked motion
    /// holds the anchors together, Limited keeps them at most linearLimit.limit apart) and the contacts between
    /// colliders (their world boxes: overlap pushed out along the shallowest axis, approach speed taken away, with
    /// bounce and friction from the materials), and sends OnCollisionEnter/Stay/Exit to both objects, then the trigger
    /// messages (SendTriggers).
    /// </summary>
    public partial class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation = true;
        public static float sleepThreshold = 0.005f;
        public static float bounceThreshold = 2f;
        public static float defaultContactOffset = 0.01f;
        public static int defaultSolverIterations = 6;
        public static int defaultSolverVelocityIterations = 1;

        private static readonly System.Collections.Generic.Dictionary<Rigidbody, Vector3> consumedForce =
            new System.Collections.Generic.Dictionary<Rigidbody, Vector3>();
        private static System.Collections.Generic.HashSet<long> touching = new System.Collections.Generic.HashSet<long>();
        private static System.Collections.Generic.Dictionary<long, Collider[]> triggering = new System.Collections.Generic.Dictionary<long, Collider[]>();
        private static readonly System.Collections.Generic.Dictionary<long, Collision[]> lastContacts =
            new System.Collections.Generic.Dictionary<long, Collision[]>();

        /// <summary>The point of the collider (placed at position and rotation) nearest to point.</summary>
        public static Vector3 ClosestPoint(Vector3 point, Collider collider, Vector3 position, Quaternion rotation)
        {
            Vector3 scale = collider.transform.lossyScale;
            var box = collider as BoxCollider;
            if (box != null)
            {
                Vector3 local = Vector3.Scale(Quaternion.Inverse(rotation) * (point - position), Inverse(scale)) - box.center;
                Vector3 h = box.size * 0.5f;
                local = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
                return position + rotation * Vector3.Scale(local + box.center, scale);
            }
            var sphere = collider as SphereCollider;
            if (sphere != null)
            {
                Vector3 c = position + rotation * Vector3.Scale(sphere.center, scale);
                float r = sphere.WorldRadius;
                Vector3 d = point - c;
                return d.magnitude <= r ? point : c + d.normalized * r;
            }
            // Capsules and every other shape fall back to the collider's current world box here,
            // so position and rotation are ignored; Unity works out the exact shape at the given
            // pose.
            return collider.bounds.ClosestPoint(point);
        }

        private static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x != 0 ? 1f / s.x : 0f, s.y != 0 ? 1f / s.y : 0f, s.z != 0 ? 1f / s.z : 0f);
        }

        public static void Simulate(float step)
        {
            if (step <= 0f) return;
            var bodies = new System.Collections.Generic.List<Rigidbody>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body != null && body.gameObject.activeInHierarchy) bodies.Add(body);
            }

            foreach (var body in bodies)
            {
                Vector3 seen;
                consumedForce.TryGetValue(body, out seen);
                Vector3 force = body.accumulatedForce - seen;
                consumedForce[body] = body.accumulatedForce;
                if (body.isKinematic) continue;
                float mass = body.mass > 0f ? body.mass : 1f;
                // Bodies are only moved here, never turned; Unity also integrates angular velocity
                // and rotation.
                Vector3 v = body.velocity + (force / mass + (body.useGravity ? gravity : Vector3.zero)) * step;
                v *= 1f / (1f + body.drag * step);
                body.velocity = Freeze(body, v);
                body.transform.position += body.velocity * step;
            }

            // One world-wide count serves every joint here, and each body's own solverIterations
            // is ignored, unlike Unity.
            int iterations = Mathf.Max(1, defaultSolverIterations);
            var joints = new System.Collections.Generic.List<ConfigurableJoint>();
            // Only ConfigurableJoint is solved here, so other joint types hold nothing, unlike in
            // Unity.
            foreach (var joint in Object.FindObjectsOfType<ConfigurableJoint>())
            {
                if (joint != null && joint.gameObject.activeInHierarchy && joint.GetComponent<Rigidbody>() != null) joints.Add(joint);
            }
            for (int i = 0; i < iterations; i++)
            {
                foreach (var joint in joints) SolveJoint(joint);
            }

            SolveContacts(bodies);
            SendTriggers();
        }

        /// <summary>
        /// The trigger messages of a physics step (Simulate, and each fixed step of the frames while autoSimulation is on):
        /// each pair of enabled colliders whose world boxes overlap, one a trigger and one on a Rigidbody (kinematic too,
        /// not both on the same), sends OnTriggerEnter, on later steps OnTriggerStay, and OnTriggerExit once apart (the exits
        /// of a step first), with the other collider, to each collider's object and its body's.
        /// </summary>
        internal static void SendTriggers()
        {
            var colliders = new System.Collections.Generic.List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                // Mesh colliders send no trigger or collision messages here; in Unity a convex one
                // can.
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && !(c is MeshCollider)) colliders.Add(c);
            }
            var now = new System.Collections.Generic.Dictionary<long, Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    Collider c1 = colliders[i], c2 = colliders[k];
                    if (!c1.isTrigger && !c2.isTrigger || c1.GetComponentInParent<Rigidbody>() == c2.GetComponentInParent<Rigidbody>()) continue;
                    if (GetIgnoreCollision(c1, c2) || !c1.bounds.Intersects(c2.bounds)) continue;
                    now[PairKey(c1, c2)] = new[] { c1, c2 };
                }
            }
            foreach (var pair in triggering)
            {
                if (now.ContainsKey(pair.Key)) continue;
                Trigger(pair.Value[0], "OnTriggerExit", pair.Value[1]);
                Trigger(pair.Value[1], "OnTriggerExit", pair.Value[0]);
            }
            foreach (var pair in now)
            {
                string message = triggering.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                Trigger(pair.Value[0], message, pair.Value[1]);
                Trigger(pair.Value[1], message, pair.Value[0]);
            }
            triggering = now;
        }

        private static void Trigger(Collider self, string message, Collider other)
        {
            if (self == null) return;
            self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            var body = self.GetComponentInParent<Rigidbody>();
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        private static Vector3 Freeze(Rigidbody body, Vector3 v)
        {
            var c = body.constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        private static float InverseMass(Rigidbody body)
        {
            if (body == null || body.isKinematic || !body.gameObject.activeInHierarchy) return 0f;
            return body.mass > 0f ? 1f / body.mass : 1f;
        }

        private static void SolveJoint(ConfigurableJoint joint)
        {
            bool locked = joint.xMotion == ConfigurableJointMotion.Locked && joint.yMotion == ConfigurableJointMotion.Locked && joint.zMotion == ConfigurableJointMotion.Locked;
            // Only xMotion decides Limited here, and angular motions, drives, targetRotation and
            // projection are never applied; Unity treats each axis by its own setting and also
            // acts on rotation.
            bool limited = !locked && joint.xMotion != ConfigurableJointMotion.Free;
            if (!locked && !limited) return;
            Rigidbody a = joint.GetComponent<Rigidbody>();
            Rigidbody b = joint.connectedBody;
            Vector3 pa = a.transform.TransformPoint(joint.anchor);
            // autoConfigureConnectedAnchor is not honoured: connectedAnchor is used as set,
            // whereas Unity, with it on, computes it so the anchors start together.
            Vector3 pb = b != null ? b.transform.TransformPoint(joint.connectedAnchor) : joint.connectedAnchor;
            // massScale and connectedMassScale are ignored here, though Unity scales the two
            // bodies' inverse masses by them.
            float wa = InverseMass(a), wb = InverseMass(b);
            if (wa + wb <= 0f) return;
            Vector3 delta = pb - pa;
            float distance = delta.magnitude;
            float error = locked ? distance : distance - joint.linearLimit.limit;
            if (error <= 0f || distance <= 0f) return;
            Vector3 n = delta / distance;
            a.transform.position += n * (error * wa / (wa + wb));
            if (b != null) b.transform.position -= n * (error * wb / (wa + wb));
            Vector3 vb = b != null ? b.velocity : Vector3.zero;
            Vector3 relative = vb - a.velocity;
            Vector3 impulse = locked ? relative / (wa + wb) : n * (Mathf.Min(0f, -Vector3.Dot(relative, n)) * -1f / (wa + wb));
            if (!locked && Vector3.Dot(relative, n) <= 0f) return;
            a.velocity = Freeze(a, a.velocity + impulse * wa);
            if (b != null) b.velocity = Freeze(b, b.velocity - impulse * wb);
        }

        private static void SolveContacts(System.Collections.Generic.List<Rigidbody> bodies)
        {
            var colliders = new System.Collections.Generic.List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c != null && !c.isTrigger && c.enabled && c.gameObject.activeInHierarchy && !(c is MeshCollider)) colliders.Add(c);
            }
            var now = new System.Collections.Generic.HashSet<long>();
            var contacts = new System.Collections.Generic.Dictionary<long, Collision[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    Collider c1 = colliders[i], c2 = colliders[k];
                    Rigidbody b1 = c1.GetComponentInParent<Rigidbody>(), b2 = c2.GetComponentInParent<Rigidbody>();
                    if (b1 == b2) continue;
                    float w1 = InverseMass(b1), w2 = InverseMass(b2);
                    // enableCollision is not checked, so two bodies joined by a joint still
                    // collide here; Unity skips their contacts unless it is set.
                    if (w1 + w2 <= 0f || GetIgnoreCollision(c1, c2)) continue;
                    Bounds x = c1.bounds, y = c2.bounds;
                    Vector3 overlap = Vector3.Min(x.max, y.max) - Vector3.Max(x.min, y.min);
                    if (overlap.x < -defaultContactOffset * 0.1f || overlap.y < -defaultContactOffset * 0.1f || overlap.z < -defaultContactOffset * 0.1f) continue;
                    int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
                    Vector3 n = Vector3.zero;
                    n[axis] = x.center[axis] >= y.center[axis] ? 1f : -1f;
                    float depth = Mathf.Max(0f, overlap[axis]);
                    if (b1 != null && w1 > 0f) b1.transform.position += n * (depth * w1 / (w1 + w2));
                    if (b2 != null && w2 > 0f) b2.transform.position -= n * (depth * w2 / (w1 + w2));

                    Vector3 v1 = b1 != null ? b1.velocity : Vector3.zero, v2 = b2 != null ? b2.velocity : Vector3.zero;
                    float approach = Vector3.Dot(v1 - v2, n);
                    if (approach < 0f)
                    {
                        float e = Combine(c1.sharedMaterial, c2.sharedMaterial, true);
                        if (-approach < bounceThreshold) e = 0f;
                        float j = -(1f + e) * approach / (w1 + w2);
                        Vector3 tangent = (v1 - v2) - n * approach;
                        float mu = Combine(c1.sharedMaterial, c2.sharedMaterial, false);
                        Vector3 friction = Vector3.zero;
                        if (tangent.sqrMagnitude > 0f)
                        {
                            float jt = Mathf.Min(tangent.magnitude / (w1 + w2), mu * j);
                            friction = -tangent.normalized * jt;
                        }
                        if (b1 != null && w1 > 0f) b1.velocity = Freeze(b1, v1 + (n * j + friction) * w1);
                        if (b2 != null && w2 > 0f) b2.velocity = Freeze(b2, v2 - (n * j + friction) * w2);
                    }

                    long key = PairKey(c1, c2);
                    now.Add(key);
                    Vector3 point = Vector3.Max(x.min, y.min) + overlap * 0.5f;
                    contacts[key] = new[]
                    {
                        MakeCollision(c2, point, n, c1),
                        MakeCollision(c1, point, -n, c2),
                    };
                    string message = touching.Contains(key) ? "OnCollisionStay" : "OnCollisionEnter";
                    c1.gameObject.SendMessage(message, contacts[key][0], SendMessageOptions.DontRequireReceiver);
                    c2.gameObject.SendMessage(message, contacts[key][1], SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach (var key in touching)
            {
                Collision[] last;
                if (now.Contains(key) || !lastContacts.TryGetValue(key, out last)) continue;
                var first = last[1].contacts[0].otherCollider;
                var second = last[0].contacts[0].otherCollider;
                if (first != null) first.gameObject.SendMessage("OnCollisionExit", last[0], SendMessageOptions.DontRequireReceiver);
                if (second != null) second.gameObject.SendMessage("OnCollisionExit", last[1], SendMessageOptions.DontRequireReceiver);
                lastContacts.Remove(key);
            }
            foreach (var pair in contacts) lastContacts[pair.Key] = pair.Value;
            touching = now;
        }

        private static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal, Collider self)
        {
            var body = other.GetComponentInParent<Rigidbody>();
            return new Collision
            {
                gameObject = body != null ? body.gameObject : other.gameObject,
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } },
            };
        }

        private static float Combine(PhysicMaterial a, PhysicMaterial b, bool bounce)
        {
            // staticFriction is never used here, and only dynamicFriction is combined; Unity also
            // applies static friction to bodies at rest.
            float x = a == null ? (bounce ? 0f : 0.6f) : bounce ? a.bounciness : a.dynamicFriction;
            float y = b == null ? (bounce ? 0f : 0.6f) : bounce ? b.bounciness : b.dynamicFriction;
            // The first material's mode wins here; Unity takes the mode of higher priority
            // (Average < Minimum < Multiply < Maximum).
            var mode = a != null ? (bounce ? a.bounceCombine : a.frictionCombine) : b != null ? (bounce ? b.bounceCombine : b.frictionCombine) : PhysicMaterialCombine.Average;
            switch (mode)
            {
                case PhysicMaterialCombine.Multiply: return x * y;
                case PhysicMaterialCombine.Minimum: return Mathf.Min(x, y);
                case PhysicMaterialCombine.Maximum: return Mathf.Max(x, y);
                default: return (x + y) * 0.5f;
            }
        }
    }
}
