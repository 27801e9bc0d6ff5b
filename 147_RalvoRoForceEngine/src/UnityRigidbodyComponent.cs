/*
 * Wraps a Unity Rigidbody for a force object. It keeps the mass, gravity switch, static flag and
 * enabled state, mirrors them onto the Rigidbody, and sets the kinematic flag from
 * IsRigidbodyKinematic. Gravity is recorded as a ForceData in a UnityForceAnalysis, and GetForces,
 * GetFinalForce and GetFinalForceByType read those records back. OnInit must run first, because it
 * obtains the Rigidbody through UnityRigidbodyHelper and creates the analyzers the other members
 * use. Collision callbacks go to registered handlers only while the component is enabled.
 */
using RalvoRo.ForceEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalvoRo.ForceEngine {
    public class UnityRigidbodyComponent : RigidbodyComponent, ICollisionHandler {
        public override float Mass {
            get {
                return mass;
            }
            // Values of zero or below are ignored. A valid mass updates the Rigidbody, the gravity
            // force (2 kg under (0, -9.81, 0) gives (0, -19.62, 0)) and any joint mass scales
            // through UnityJointHelper.
            set {
                if (value > 0) {
                    mass = value;
                    UnityRigidbody.mass = mass;
                    this.gravity.force = mass * Physics.gravity;
                    UpdateJointMassScale();
                }
            }
        }

        public override bool EnableGravity {
            get {
                return enableGravity;
            }
            set {
                // The early return stops the same gravity record from being added twice, or
                // removed when it was never added. Unity's useGravity follows the switch together
                // with the force record.
                if (enableGravity == value) {
                    return;
                }

                enableGravity = value;
                UnityRigidbody.useGravity = enableGravity;
                if (enableGravity) {
                    forceAnalyzer.AddForceData(this.gravity);
                }
                else {
                    forceAnalyzer.RemoveForceData(this.gravity.forceId);
                }
            }
        }

        public override RigidbodyConstraints constraints {
            get {
                return UnityRigidbody.constraints;
            }
            set {
                UnityRigidbody.constraints = value;
            }
        }

        public override bool IsStatic {
            get {
                return isStatic;
            }
            set {
                isStatic = value;
                UnityRigidbody.isKinematic = IsRigidbodyKinematic;
            }
        }
        /// <summary>
        /// The Rigidbody is kinematic whenever the object is static or disabled. isEnable starts
        /// false, so the body stays kinematic until OnEnable runs.
        /// </summary>
        internal bool IsRigidbodyKinematic { get { return this.isStatic || !this.isEnable; } }

        internal override void OnInit(ForceObject owner) {
            base.OnInit(owner);

            // The gravity record is built before the analyzers and gets its own id, which
            // EnableGravity later uses to remove it.
            this.gravity = new ForceData() { force = this.mass * Physics.gravity, forceId = Utils.CreateGuid(), type = ForceType.Gravity };
            InitUnityPhysic(owner.UnityObject);
            // Analyzers are created only when absent, so a repeated OnInit keeps the existing
            // analyzers and their force records. The collision analyzer is given the force
            // analyzer.
            if (this.forceAnalyzer == null) {
                this.forceAnalyzer = new UnityForceAnalysis(this);
            }

            if (this.collisionAnalyzer == null) {
                this.collisionAnalyzer = new UnityCollisionAnalysis(this, this.forceAnalyzer);
            }
        }

        internal void InitUnityPhysic(GameObject gameObject) {
            // An existing helper is reused without calling Init again; only a newly added helper
            // is initialised with this component.
            physicHelper = gameObject.GetComponent<UnityRigidbodyHelper>();
            if (physicHelper == null) {
                physicHelper = gameObject.AddComponent<UnityRigidbodyHelper>();
                physicHelper.Init(this);
            }
            this.UnityRigidbody = physicHelper.UnityRigidbody; // 强制相关的物理信息还是挂在原unity对象上

            // The body starts kinematic, without Unity gravity and with continuous collision
            // detection. Overlapping bodies are pushed apart at no more than 0.1 units per second.
            this.UnityRigidbody.isKinematic = true;
            this.UnityRigidbody.useGravity = false;
            this.UnityRigidbody.constraints = RigidbodyConstraints.None;
            this.UnityRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            this.UnityRigidbody.mass = this.mass;
            this.UnityRigidbody.maxDepenetrationVelocity = 0.1f;
        }

        internal override void OnFixedUpdate(float dt) {
        }

        internal override void OnDestroy() {
            GameObject.Destroy(this.UnityRigidbody);
            GameObject.Destroy(this.physicHelper);
        }

        internal override void OnEnable() {
            isEnable = true;
            UnityRigidbody.isKinematic = IsRigidbodyKinematic;
        }

        internal override void OnDisable() {
            isEnable = false;
            UnityRigidbody.isKinematic = IsRigidbodyKinematic;
        }

        public override void SetCenterOfMass(Vector3 cog) {
            this.UnityRigidbody.centerOfMass = cog;
        }

        public override void ResetCenterOfMass() {
            this.UnityRigidbody.ResetCenterOfMass();
        }

        public override Vector3 GetCenterOfMass() {
            return this.UnityRigidbody.centerOfMass;
        }

        public override Vector3 GetVelocity() {
            return UnityRigidbody.velocity;
        }

        public override Vector3 GetFinalForce() {
            Vector3 result = Vector3.zero;

            foreach (Vector3 f in GetForces()) {
                result += f;
            }
            return result;
        }

        public override Vector3[] GetForces() {
            IEnumerable<ForceData> tmp = forceAnalyzer.GetForces();
            // Copies each record's force vector into an array in the order the analyzer yields
            // them.
            Vector3[] result = new Vector3[tmp.Count()];

            int i = 0;
            foreach (ForceData f in tmp) {
                result[i++] = f.force;
            }
            return result;
        }

        public override Vector3 GetFinalForceByType(ForceType type) {
            var result = Vector3.zero;

            foreach (var f in GetForceDatas()) {
                // The type is tested as a bit mask, so a combined ForceType sums every record that
                // shares at least one bit with it.
                if ((f.type & type) != 0) {
                    result += f.force;
                }
            }

            return result;
        }

        internal override void WakeUp() {
            if (this.UnityRigidbody != null) {
                this.UnityRigidbody.WakeUp();
            }
        }

        internal List<ForceData> GetForceDatas() {
            // Returns a new list, so callers can change it without touching the analyzer's own
            // records.
            return this.forceAnalyzer.GetForces().ToList();
        }

        internal void RegisterCollisionHandler(ICollisionHandler handler) {
            // Duplicate registrations are allowed, and such a handler is then called once per
            // registration; Remove drops only one occurrence.
            this.handlers.Add(handler);
        }

        internal void UnregisterCollisionHandler(ICollisionHandler handler) {
            this.handlers.Remove(handler);
        }

        /// <summary>
        /// Handlers must not register or unregister from inside these callbacks, because the list
        /// is being enumerated at that moment.
        /// </summary>
        void ICollisionHandler.OnCollisionEnter(Collision collision) {
            if (this.isEnable) {
                foreach (var h in this.handlers) {
                    h.OnCollisionEnter(collision);
                }
            }
        }

        void ICollisionHandler.OnCollisionStay(Collision collision) {
            if (this.isEnable) {
                foreach (var h in this.handlers) {
                    h.OnCollisionStay(collision);
                }
            }
        }

        void ICollisionHandler.OnCollisionExit(Collision collision) {
            if (this.isEnable) {
                foreach (var h in this.handlers) {
                    h.OnCollisionExit(collision);
                }
            }
        }

        private float mass = 1;
        private bool enableGravity = false;
        private bool isStatic = false;
        private bool isEnable = false;
        private UnityRigidbodyHelper physicHelper;
        private readonly List<ICollisionHandler> handlers = new List<ICollisionHandler>();

        private ForceData gravity;
        internal Rigidbody UnityRigidbody { get; private set; }
        internal UnityForceAnalysis forceAnalyzer;
        internal UnityCollisionAnalysis collisionAnalyzer;

        /// <summary>
        /// Looks for UnityJointHelper on the same Unity object so its joints pick up the new mass;
        /// nothing happens when none is attached.
        /// </summary>
        private void UpdateJointMassScale() {
            UnityJointHelper jointHelper = this.forceObject.UnityObject.GetComponent<UnityJointHelper>();
            if (jointHelper != null) {
                jointHelper.UpdateMassScales();
            }
        }
    }
}
