/*
 * Runs a manually stepped Unity physics simulation and keeps a registry of ForceObject wrappers
 * keyed by generated ids. Init turns off Unity's own stepping, tunes global physics settings and
 * loads material configs. It then creates a persistent helper object, registers tagged environment
 * objects and a generated walled box, and subscribes to run-state and speed-rate changes when a
 * controller can be resolved. OnFixedUpdate advances physics only after StartSimulation and while
 * the run state is Running, scales the step by the speed rate, then lets each registered object
 * refresh. Exit clears the registry and hands stepping back to Unity.
 */
using System.Collections.Generic;
using Autofac;
using UnityEngine;
using UnityEngine.Events;
using VLabGeneralAbility;

namespace RalvoRo.ForceEngine
{
    public class ForceEngineMgr
    {
        private static ForceEngineMgr _instance; //单例

        /// <summary>
        /// Keys are the ids from Utils.CreateGuid made in AddForceObject; they are the ids
        /// RemoveForceObject and GetForceObject expect.
        /// </summary>
        private readonly Dictionary<string, ForceObject> _dictForceObject =
            new Dictionary<string, ForceObject>(50);

        private bool _startSimulation; //开始物理引擎模拟

        /// <summary>
        /// Multiplier applied to each simulated step; 1 means real time.
        /// </summary>
        private float runningSpeed = 1f;
        /// <summary>
        /// Compared with LabRunningState.Running; physics only steps while the two are equal.
        /// </summary>
        private int runningState = 0;

        /// <summary>
        /// Cleared while registered objects are refreshed after a step, so a call to OnFixedUpdate
        /// that arrives during that loop returns without stepping again.
        /// </summary>
        private bool _isUpdateFinish = true;

        public static ForceEngineMgr Instance
        {
            get
            {
                if (null == _instance) _instance = new ForceEngineMgr();
                return _instance;
            }
        }

        private ForceEngineMgr()
        {
        }


        public void Init(string configPath)
        {
            // With automatic simulation off, nothing moves until Physics.Simulate is called in
            // OnFixedUpdate.
            Physics.autoSimulation = false;
            Physics.sleepThreshold = 0.0001f;
            Physics.bounceThreshold = 0.01f;
            Physics.defaultContactOffset = 0.001f;
            Physics.defaultSolverIterations = 16;
            Physics.defaultSolverVelocityIterations = 16;
            // A 0.005 s fixed step is 200 steps per simulated second.
            Time.fixedDeltaTime = 0.005f;

            ForceEngineData.GetInstance().InitConfigData(configPath);

            var engineGO = new GameObject("ForceEngine");
            engineGO.AddComponent<ForceEngineHelper>();
            Object.DontDestroyOnLoad(engineGO);

            InitEnvColliders();

            // Without a resolvable IRunningStateControl, runningState and runningSpeed keep their
            // initial values.
            if (DependencyInjection.Container.TryResolve(out IRunningStateControl stateCtrl))
            {
                stateCtrl.AddListenerOnChangeRunState(OnRunningStateChanged);
                stateCtrl.AddListenerOnChangeSpeedRate(OnSpeedRateChanged);
            } 
        }

        private void OnRunningStateChanged(int newState)
        {
            this.runningState = newState;
        }

        /// <summary>
        /// A non-negative rate speeds up directly: 3 gives 3x. A negative rate slows down by its
        /// magnitude: -4 gives 1/4 = 0.25. A rate of 0 makes each step simulate zero time.
        /// </summary>
        private void OnSpeedRateChanged(int speedRate)
        {
            if (speedRate >= 0)
            {
                this.runningSpeed = speedRate;
            }
            else
            {
                this.runningSpeed = 1.0f / (-speedRate);
            }
        }

        internal bool Started => _startSimulation;


        /// <summary>
        /// A null unityObject returns null. An object that already carries a ForceObjectHelper
        /// returns that helper's Owner and registers nothing new. Otherwise a new ForceObject is
        /// created, and entityGO defaults to unityObject.
        /// </summary>
        public ForceObject AddForceObject(ulong entityID, GameObject unityObject,
            float mass = 1.0f, bool isStatic = false, GameObject entityGO = null)
        {
            if (null == unityObject) return null;

            var helper = unityObject.GetComponent<ForceObjectHelper>();
            if (null != helper) return helper.Owner;

            if (entityGO == null)
                entityGO = unityObject;

            var objId = Utils.CreateGuid();
            var obj = new ForceObject();
            obj.Init(objId, unityObject, isStatic, mass, entityGO);
            obj.EntityID = entityID;
            _dictForceObject[objId] = obj;

            return obj;
        }


        /// <summary>
        /// Null, empty or unknown ids are ignored. A known object gets OnDestroy before it leaves
        /// the registry.
        /// </summary>
        public void RemoveForceObject(string objectId)
        {
            if (string.IsNullOrEmpty(objectId)) return;
            if (_dictForceObject.ContainsKey(objectId))
            {
                _dictForceObject[objectId].OnDestroy();
                _dictForceObject.Remove(objectId);
            }
        }

        /// <summary>
        /// objectId must not be null. An unknown id returns null.
        /// </summary>
        public ForceObject GetForceObject(string objectId)
        {
            if (!_dictForceObject.ContainsKey(objectId)) return null;
            return _dictForceObject[objectId];
        }

        /// <summary>
        /// path is resolved with Transform.Find under go. Null is returned when go is null, when
        /// the path finds nothing, or when the resolved object has no ForceObjectHelper on itself;
        /// parents are not searched.
        /// </summary>
        public ForceObject GetForceObjectByGameObject(GameObject go, string path = "")
        {
            if (go == null)
                return null;
            GameObject tmpGameObject = go;
            if (!string.IsNullOrEmpty(path))
            {
                Transform objTransform = go.transform.Find(path);
                if (objTransform == null)
                {
                    return null;
                }
                else
                {
                    tmpGameObject = objTransform.gameObject;
                }
            }
            ForceObjectHelper helper = tmpGameObject.GetComponent<ForceObjectHelper>();
            if (helper == null)
                return null;
            else
                return helper.Owner;
        }

        public void ClearAllObjects()
        {
            foreach (var pair in _dictForceObject) pair.Value.OnDestroy();
            _dictForceObject.Clear();
        }

        public void StartSimulation()
        {
            _startSimulation = true;
        }

        public void StopSimulation()
        {
            _startSimulation = false;
        }

        /// <summary>
        /// Objects are cleared first, then stepping goes back to Unity's automatic simulation.
        /// </summary>
        public void Exit()
        {
            ClearAllObjects();
            //还原默认物理引擎
            Physics.autoSimulation = true;
        }

        /// <summary>
        /// Applies ignore to every pair across the two arrays, e.g. 2 and 3 colliders give up to 6
        /// calls. When ignoring, a trigger on either side is skipped so it keeps reporting. When
        /// restoring, every pair is reset, triggers included.
        /// </summary>
        internal void IgnoreCollisions(Collider[] colliders1, Collider[] colliders2, bool ignore)
        {
            for (var i = 0; i < colliders1.Length; i++)
            {
                if (ignore && colliders1[i] != null && colliders1[i].isTrigger) continue;

                for (var k = 0; k < colliders2.Length; k++)
                {
                    if (ignore && colliders2[k] != null && colliders2[k].isTrigger) continue;

                    Physics.IgnoreCollision(colliders1[i], colliders2[k], ignore);
                }
            }
        }

        public void IgnoreObjectCollision(ForceObject obj1, ForceObject obj2, bool ignore)
        {
            var collider1 = obj1.colliders_on_model;
            var collider2 = obj2.colliders_on_model;
            IgnoreCollisions(collider1, collider2, ignore);
        }

        /// <summary>
        /// Steps only when simulation has started, no refresh loop is running and the run state is
        /// Running.
        /// </summary>
        internal void OnFixedUpdate(float delta_time)
        {
            if (!_startSimulation)
                return;
            if (_isUpdateFinish == false)
                return;   
            if (this.runningState == (int)LabRunningState.Running)
            {

                // With delta_time 0.005 and speed 2 this simulates 0.01 s; with a speed rate of -2
                // it simulates 0.0025 s.
                Physics.Simulate(delta_time*this.runningSpeed);

                _isUpdateFinish = false;

                //刷新运动数据
                foreach (var pair in _dictForceObject)
                    pair.Value.OnFixedUpdate(delta_time);

                _isUpdateFinish = true;
            }
        }

        /// <summary>
        /// Each object tagged Mechanics has all child colliders, inactive ones included, given the
        /// environment material, and is registered as a static object with entity id 0.
        /// </summary>
        private void InitEnvColliders()
        {
            //加载Mechanics层的碰撞器
            var arrObjects = GameObject.FindGameObjectsWithTag("Mechanics");
            foreach (var go in arrObjects)
            {
                var arrCollider = go.GetComponentsInChildren<Collider>(true);
                foreach (var col in arrCollider) col.sharedMaterial = GlobalConfig.envPhysicMaterial;

                AddForceObject(0, go, 1f, true);
            }

            //物理世界
            var worldGO = GameObject.Find("World/Lab");
            if (worldGO != null)
            {
                // Relative to the lab's position, the six boxes enclose a 20 x 20 x 20 space. The
                // floor spans y -1..0 and the ceiling y 20..21; the front and back walls span z
                // 10..11 and -11..-10, and the left and right walls span x -11..-10 and 10..11.
                // All six colliders live on one object and are registered together as one static
                // ForceObject.
                var wallGO = new GameObject("PhysicsWall");
                wallGO.transform.position = worldGO.transform.position;
                wallGO.layer = LayerMask.NameToLayer("LabObject");
                wallGO.tag = "IgnordSelect";

                var colFloor = wallGO.AddComponent<BoxCollider>();
                colFloor.center = new Vector3(0, -0.5f, 0);
                colFloor.size = new Vector3(22, 1, 22);
                colFloor.sharedMaterial = GlobalConfig.envPhysicMaterial;

                var colCeiling = wallGO.AddComponent<BoxCollider>();
                colCeiling.center = new Vector3(0, 20.5f, 0);
                colCeiling.size = new Vector3(22, 1, 22);
                colCeiling.sharedMaterial = GlobalConfig.envPhysicMaterial;

                var colWallFront = wallGO.AddComponent<BoxCollider>();
                colWallFront.center = new Vector3(0, 10, 10.5f);
                colWallFront.size = new Vector3(22, 20, 1);
                colWallFront.sharedMaterial = GlobalConfig.envPhysicMaterial;

                var colWallBack = wallGO.AddComponent<BoxCollider>();
                colWallBack.center = new Vector3(0, 10f, -10.5f);
                colWallBack.size = new Vector3(22, 20, 1);
                colWallBack.sharedMaterial = GlobalConfig.envPhysicMaterial;

                var colWallLeft = wallGO.AddComponent<BoxCollider>();
                colWallLeft.center = new Vector3(-10.5f, 10, 0);
                colWallLeft.size = new Vector3(1, 20, 20);
                colWallLeft.sharedMaterial = GlobalConfig.envPhysicMaterial;

                var colWallRight = wallGO.AddComponent<BoxCollider>();
                colWallRight.center = new Vector3(10.5f, 10, 0);
                colWallRight.size = new Vector3(1, 20, 20);
                colWallRight.sharedMaterial = GlobalConfig.envPhysicMaterial;

                AddForceObject(0, wallGO, 1f, true);
            }
        }

        /// <summary>
        /// GetComponentInParent also searches ancestors, so a collider on a child object maps to
        /// the ForceObject whose helper sits on a parent. No helper anywhere up the chain gives
        /// null.
        /// </summary>
        internal ForceObject GetForceObjectByCollider(Collider collider)
        {
            ForceObjectHelper helper = collider.GetComponentInParent<ForceObjectHelper>();
            if (helper != null)
                return helper.Owner;
            return null;
        }
    }
}
