/*
 * Keeps a queue of inactive decoration GameObjects for each template GUID so they can be reused
 * instead of destroyed and re-created. GetOne takes an object from that GUID's queue, or
 * instantiates a new copy of the template from DecorationTemplateMgr. FreeOne deactivates an
 * object and queues it under its GUID. One shared instance comes from GetInstance. Clear destroys
 * only queued objects; objects handed out and not yet freed aren't tracked here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VoxelTerrainCore;


namespace VoxelTerrainCore
{
    /*
    * \brief   装饰物体的对象池
    */
    class DecorationObjectPool
    {
        #region 单例
        static DecorationObjectPool instance = null;
        public static DecorationObjectPool GetInstance()
        {
            if (instance == null)
            {
                instance = new DecorationObjectPool();
            }
            return instance;
        }
        #endregion
        /// <summary>
        /// Maps a template GUID to the inactive objects waiting for reuse. A key is created the
        /// first time an object is freed under it.
        /// </summary>
        Dictionary<string, Queue<GameObject>> dic_poolmanager = new Dictionary<string, Queue<GameObject>>();

        public DecorationObjectPool() { }
        //获取一个物体
        public GameObject GetOne(string Guid)
        {
            GameObject gameobject = null;
            if (dic_poolmanager.ContainsKey(Guid))
            {
                Queue<GameObject> queue = dic_poolmanager[Guid];
                // A key whose queue is empty falls through to instantiation, the same as a missing
                // key.
                if (queue.Count > 0)
                {
                    gameobject = queue.Dequeue();
                    gameobject.SetActive(true);
                    return gameobject;
                }
            }
            //如果池子里没有。就实例化一个新的
            gameobject = GameObject.Instantiate(DecorationTemplateMgr.GetInstance().GetTemplate(Guid)) as GameObject;
            // Layer and collider setup runs only for new instances. A reused object keeps whatever
            // layer and colliders it had when it was freed.
            SetNDRLayer(gameobject);
            SetGameObjectLayer(gameobject, LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Decoration));
            return gameobject;
        }
        //释放一个物体
        public void FreeOne(string Guid, GameObject gameObject)
        {
            gameObject.SetActive(false);
            if (!dic_poolmanager.ContainsKey(Guid))
            {
                dic_poolmanager.Add(Guid, new Queue<GameObject>());
            }
            dic_poolmanager[Guid].Enqueue(gameObject);
        }

        // 清空
        public void Clear()
        {
            foreach (var item in dic_poolmanager)
            {
                Queue<GameObject> queue = item.Value;
                while (queue.Count > 0)
                {
                    GameObject.Destroy(queue.Dequeue());
                }
            }
            dic_poolmanager.Clear();
        }


        /// <summary>
        /// Puts the first child on the decoration layer. If that child has no CapsuleCollider,
        /// BoxCollider or MeshRenderer, it also gets a trigger capsule of height 2 centered one
        /// unit up. An object with no children is left alone.
        /// </summary>
        void SetNDRLayer(GameObject obj)
        {
            if (obj.transform.childCount < 1)
            {
                return;
            }
            GameObject childObj = obj.transform.GetChild(0).gameObject;
            childObj.layer = LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Decoration); 

            if (childObj.GetComponent<CapsuleCollider>() == null && childObj.GetComponent<BoxCollider>() == null && childObj.GetComponent<MeshRenderer>() == null)
            {
                childObj.AddComponent<CapsuleCollider>();
                childObj.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
                childObj.GetComponent<CapsuleCollider>().height = 2f;
                childObj.GetComponent<CapsuleCollider>().isTrigger = true;
            }
        }
        /// <summary>
        /// Recurses down the hierarchy and sets the layer only on leaf objects; any object that has
        /// children keeps its own layer.
        /// </summary>
        void SetGameObjectLayer(GameObject obj, int nLayer)
        {
            int nCount = obj.transform.childCount;
            if (nCount <= 0)
            {
                obj.layer = nLayer;
                return;
            }
            int i = 0;
            for (; i < nCount; ++i)
            {
                SetGameObjectLayer(obj.transform.GetChild(i).gameObject, nLayer);
            }
        }
    }
}
