/*
 * Holds the scene-wide physics settings. Gravity is read and written straight through Unity's
 * Physics.gravity. Two PhysicMaterial instances, a default for objects and one for the
 * environment, are built once in the static constructor. The static properties then change those
 * same instances in place rather than replacing them.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine {
    /// <summary>
    /// 配置全局的物理参数
    /// </summary>
    public static class GlobalConfig {
        /// <summary>
        /// Both materials use Minimum bounce combining, so a contact takes the lower bounciness of
        /// its two colliders. Friction combines by Average: an object with the default material on
        /// the environment material gets dynamic (0.2 + 0.15) / 2 = 0.175 and static (0.3 + 0.2) /
        /// 2 = 0.25.
        /// </summary>
        static GlobalConfig() {
            objDefaultPhysicMaterial = new PhysicMaterial("defaultPhysicMaterial");
            envPhysicMaterial = new PhysicMaterial("tablePhysicMaterial");

            objDefaultPhysicMaterial.bounciness = 0.0f;
            objDefaultPhysicMaterial.bounceCombine = PhysicMaterialCombine.Minimum;
            objDefaultPhysicMaterial.dynamicFriction = 0.2f;
            objDefaultPhysicMaterial.staticFriction = 0.3f;
            objDefaultPhysicMaterial.frictionCombine = PhysicMaterialCombine.Average;

            envPhysicMaterial.bounciness = 0.0f;
            envPhysicMaterial.bounceCombine = PhysicMaterialCombine.Minimum;
            envPhysicMaterial.dynamicFriction = 0.15f;
            envPhysicMaterial.staticFriction = 0.2f;
            envPhysicMaterial.frictionCombine = PhysicMaterialCombine.Average;
        }

        /// <summary>
        /// Setting gravity affects the whole scene. UnityRigidbodyComponent copies mass * gravity
        /// into its gravity record only in OnInit and the Mass setter, so that record keeps the old
        /// value until one of those runs.
        /// </summary>
        public static Vector3 Gravity {
            get {
                return UnityEngine.Physics.gravity;
            }
            set {
                UnityEngine.Physics.gravity = value;
            }
        }

        public static float ObjectDefaultDynamicFriction {
            get {
                return GlobalConfig.objDefaultPhysicMaterial.dynamicFriction;
            }
            set {
                GlobalConfig.objDefaultPhysicMaterial.dynamicFriction = value;
            }
        }

        public static float ObjectDefaultStaticFriction {
            get {
                return GlobalConfig.objDefaultPhysicMaterial.staticFriction;
            }
            set {
                GlobalConfig.objDefaultPhysicMaterial.staticFriction = value;
            }
        }

        public static float ObjectDefaultBounciness {
            get {
                return GlobalConfig.objDefaultPhysicMaterial.bounciness;
            }
            set {
                GlobalConfig.objDefaultPhysicMaterial.bounciness = value;
            }
        }

        public static float EnvDynamicFriction {
            get {
                return GlobalConfig.envPhysicMaterial.dynamicFriction;
            }
            set {
                GlobalConfig.envPhysicMaterial.dynamicFriction = value;
            }
        }

        public static float EnvStaticFriction {
            get {
                return GlobalConfig.envPhysicMaterial.staticFriction;
            }
            set {
                GlobalConfig.envPhysicMaterial.staticFriction = value;
            }
        }

        public static float EnvBounciness {
            get {
                return GlobalConfig.envPhysicMaterial.bounciness;
            }
            set {
                GlobalConfig.envPhysicMaterial.bounciness = value;
            }
        }

        /// <summary>
        /// Readonly fixes only the references; the properties above still change these materials'
        /// values.
        /// </summary>
        internal static readonly PhysicMaterial objDefaultPhysicMaterial;
        internal static readonly PhysicMaterial envPhysicMaterial;
    }
}
