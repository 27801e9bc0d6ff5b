/*
 * Gives blueprint nodes null-guarded operations on scene GameObjects: destroy, show or hide,
 * reparent, read transform values, measure distance, and add, configure or remove a Rigidbody. A
 * null argument is logged and answered with a neutral value such as null or zero instead of an
 * exception. AddObjectRightBody hands the Rigidbody to the private ObjectAddRightBody for its
 * physics settings. GameObjectIsNullOrEmpty also consults the GarbageCollection set on the
 * BPManager held in BPMgr, which must be assigned before that check runs on a non-null object.
 */
using BluePrint;
using UnityEngine;

namespace BluePrint
{
    class BPGameObjectControl_Unity : IResBluePrintCom, IBluePrintCom
    {

        #region 1通用

        /// <summary>
        /// 销毁对象
        /// </summary>
        [BluePrint("DestroyGameObject", "destroygameobject", "工具类/操作游戏物体/DestroyGameObject", "将目标物体销毁")]
        public void DestroyGameObject(GameObject obj)
        {
            if (obj == null)
            {
                Debug.Log("obj is null");
                return;
            }

            // Unity delays the actual destruction until after the current Update loop, so the
            // object still exists for the rest of this frame.
            GameObject.Destroy(obj);
        }

        /// <summary>
        /// 设置对象是否显示
        /// </summary>
        [BluePrint("SetActive", "8acd2042-523f-424c-85d3-c697a3f1ac26", "工具类/操作游戏物体/SetActive", "将目标物体隐藏或显示")]
        public GameObject SetActive(GameObject obj, bool active = false)
        {
            // Returns the same object so the node's output can be chained; active defaults to
            // false, so a call without the flag hides the object.
            if (obj != null)
            {
                obj.SetActive(active);
                return obj;
            }
            Debug.Log("obj is Null");
            return null;
        }

        /// <summary>
        /// 设置对象父节点
        /// </summary>
        [BluePrint("SetParent", "0a8f6aaa-f410-4faa-9ca3-d6f0187196c6", "工具类/操作游戏物体/SetParent", "设置游戏物体父子关系")]
        public void SetParent(GameObject child, GameObject parent)
        {
            if (child != null && parent != null)
            {
                // SetParent with one argument keeps the child's world position, rotation and
                // scale, recomputing its local values under the new parent.
                child.transform.SetParent(parent.transform);
                return;
            }
            Debug.Log("Obj is null");
        }

        /// <summary>
        /// 计算两个GameObject间的距离
        /// </summary>
        /// <param name="firstObj">firstObj</param>
        /// <param name="nextObj">nextObj</param>
        [BluePrint("GetObjsDistance", "24ab5408-c70e-41fe-9746-f418792b00a7", "工具类/操作游戏物体/GetObjsDistance", "获取两个GameObject间的距离")]
        public float CalculateGameObjectDistance(GameObject firstObj, GameObject nextObj)
        {
            if (firstObj != null && nextObj != null)
            {
                // Measures between world-space positions; a null argument yields 0, the same
                // result as two objects at one spot.
                return Vector3.Distance(firstObj.transform.position, nextObj.transform.position);
            }
            Debug.Log("Obj is null");
            return 0;
        }

        /// <summary>
        /// 获取对象位置
        /// </summary>
        [BluePrint("GetObjPos", "2de91b3b-1783-4b5a-b318-11a779f73d0d", "工具类/操作游戏物体/GetObjPos", "获取对象位置")]
        public Vector3 GetGameObjectPos(GameObject obj)
        {
            // A null obj gets this zero vector, so a missing object reads as the world origin.
            Vector3 p = new Vector3(0, 0, 0);
            if (obj != null)
            {
                return obj.transform.position;
            }
            Debug.Log("Obj is null");
            return p;
        }
        /// <summary>
        /// 获取对象旋转角度
        /// </summary>
        [BluePrint("GetObjRotation", "ac25d5a5-2127-4ce9-b2e7-7b2d3742ffd1", "工具类/操作游戏物体/GetObjRotation", "获取对象旋转角度")]
        public Vector3 GetGameObjectRotation(GameObject obj)
        {
            Vector3 r = new Vector3(0, 0, 0);
            if (obj != null)
            {
                // eulerAngles are world-space degrees that Unity derives from the rotation
                // quaternion, each in the 0 to 360 range.
                return obj.transform.eulerAngles;
            }
            Debug.Log("Obj is null");
            return r;
        }

        /// <summary>
        /// 获取对象大小
        /// </summary>
        [BluePrint("GetObjScale", "f830682e-b205-4075-80c7-2addd75aded6", "工具类/操作游戏物体/GetObjScale", "获取对象大小（Scale）")]
        public Vector3 GetGameObjectScale(GameObject obj)
        {
            Vector3 s = new Vector3(0, 0, 0); ;
            if (obj != null)
            {
                // localScale is relative to the parent, not the object's overall size in the
                // world.
                return obj.transform.localScale;
            }
            Debug.Log("Obj is null");
            return s;
        }

        #endregion

        #region 2RightBody


        /// <summary>
        /// 物体增加刚体组件
        /// </summary>
        /// <param name="Mass">质量</param>
        /// <param name="Drag">阻力</param>
        /// <param name="AngularDrag">角阻力</param>
        /// <param name="UseGravity">是否受重力影响</param>
        /// <param name="IsKinematic">是否为Kinematic刚体</param>
        /// <param name="Interpolate">RigidbodyInterpolation，0=None,1=Interpolation,2=Extrapolation</param>
        /// <param name="CollisionDetection">CollisionDetectionMode,0=Discrete,1=Continuous,2=ContinuousDynamic</param>
        [BluePrint("AddRightBody", "2d8c9796-275a-4f21-ac87-7f588cd02061", "工具类/操作游戏物体/AddRightBody", "物体增加刚体组件;UseGravity:是否受重力影响;IsKinematic:是否为Kinematic刚体")]
        public GameObject AddObjectRightBody(GameObject obj, float Mass = 1.0f, float Drag = 0, float AngularDrag = 0.05f, bool UseGravity = true, bool IsKinematic = false, int Interpolate = 0, int CollisionDetection = 0)
        {
            if (obj == null)
            {
                Debug.Log("obj is  null, can't Add RightBody !!!");
                return null;
            }
            // An existing Rigidbody is reused, so a second call reconfigures it instead of adding
            // another; the lookup after AddComponent fetches the new component.
            Rigidbody rb = obj.GetComponent<Rigidbody>();
            if (rb == null)
            {
                obj.AddComponent<Rigidbody>();
                rb = obj.GetComponent<Rigidbody>();
            }
            if (rb != null)
            {
                // Interpolate and CollisionDetection arrive as ints; for example Interpolate 1
                // with CollisionDetection 2 gives RigidbodyInterpolation.Interpolate and
                // CollisionDetectionMode.ContinuousDynamic.
                ObjectAddRightBody(rb, Mass, Drag, AngularDrag, UseGravity, IsKinematic, Interpolate, CollisionDetection);
                MeshCollider meshCollider = obj.GetComponent<MeshCollider>();
                if (meshCollider == null)
                {
                    // Only one MeshCollider is touched: the object's own, else the first one found
                    // in its children; any others in the hierarchy stay as they were.
                    meshCollider = obj.GetComponentInChildren<MeshCollider>();
                }
                if (meshCollider != null)
                {
                    // Unity requires a MeshCollider on a non-kinematic Rigidbody to be convex, so
                    // the mesh's convex hull is used for collisions from here on.
                    meshCollider.convex = true;
                }
            }
            else
            {
                Debug.Log("rightBody is  null!!!");
            }
            return obj;
        }

        /// <summary>
        /// 给物体移除刚体组件
        /// </summary>
        [BluePrint("RemoveRightBody", "96a0086b-b7c3-4dc4-b062-5f9bee469758", "工具类/操作游戏物体/RemoveRightBody", "物体移除刚体组件")]
        public GameObject RemoveRightBody(GameObject obj)
        {
            if (obj == null)
            {
                Debug.Log("obj is  null, can't remove RightBody !!!");
                return null;
            }

            Rigidbody rb = obj.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // The removal is delayed until after the current Update loop, so the Rigidbody
                // still answers GetComponent until then; obj is returned for chaining.
                GameObject.Destroy(rb);
            }
            return obj;
        }

        #endregion


        /// <summary>
        /// Writes every physics setting onto an existing Rigidbody; a null Rigidbody leaves nothing
        /// changed.
        /// </summary>
        private void ObjectAddRightBody(Rigidbody rightBody, float Mass, float Drag, float AngularDrag, bool UseGravity = true, bool IsKinematic = false, int Interpolate = 0, int CollisionDetection = 0)
        {
            if (rightBody == null)
            {
                return;
            }
            rightBody.mass = Mass;
            rightBody.drag = Drag;
            rightBody.angularDrag = AngularDrag;
            rightBody.useGravity = UseGravity;
            rightBody.isKinematic = IsKinematic;
            // Values outside 0 to 2 fall back to None, so Interpolate 5 behaves like 0.
            switch (Interpolate)
            {
                case 0:
                    rightBody.interpolation = RigidbodyInterpolation.None;
                    break;
                case 1:
                    rightBody.interpolation = RigidbodyInterpolation.Interpolate;
                    break;
                case 2:
                    rightBody.interpolation = RigidbodyInterpolation.Extrapolate;
                    break;
                default:
                    rightBody.interpolation = RigidbodyInterpolation.None;
                    break;
            }
            // Likewise, a CollisionDetection outside 0 to 2 falls back to Discrete.
            switch (CollisionDetection)
            {
                case 0:
                    rightBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    break;
                case 1:
                    rightBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                    break;
                case 2:
                    rightBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                    break;
                default:
                    rightBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    break;
            }
        }


        /// <summary>
        /// 判断游戏体是否为空
        /// </summary>
        [BluePrint("GameObjectIsNullOrEmpty", "d77a99bd-69b0-4afb-a142-1fe8ef2ca294", "工具类/操作游戏物体/GameObjectIsNullOrEmpty", "判断游戏物体是否为空")]
        public bool GameObjectIsNullOrEmpty(GameObject obj)
        {
            // Unity's overloaded == makes a destroyed GameObject compare equal to null, so
            // destroyed objects count as empty, as do live ones listed for garbage collection.
            if (obj == null || isGarbageCollection(obj))
            {
                return true;
            }
            return false;
        }
        private bool isGarbageCollection(GameObject obj)
        {
            // Reads BPMgr and its GarbageCollection directly, so both must be set before this
            // runs.
            if (BPMgr.GarbageCollection.Contains(obj))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set from outside; only the garbage-collection check reads it.
        /// </summary>
        public BPManager BPMgr
        {
            get;
            set;
        }

        /// <summary>
        /// Text for this component, defaulting to the class name.
        /// </summary>
        public string Info
        {
            get;
            set;
        } = "BPGameObjectControl_Unity";
    }
}
