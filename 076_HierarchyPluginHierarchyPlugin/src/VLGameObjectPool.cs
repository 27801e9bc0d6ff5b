using System.Collections.Generic;
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// Create builds a new object. Init prepares a reused one and may replace it through ref.
    /// </summary>
    public interface IVLGameObjectPoolNodeCreater
    {
        GameObject Create(params object[] param);

        void Init(ref GameObject go, params object[] param);
    }

    /// <summary>
    /// Tracks rented and idle objects; idle ones sit inactive under the container.
    /// </summary>
    public class VLGameObjectPool
    {
        List<GameObject> usedList;
        List<GameObject> nousedList;
        IVLGameObjectPoolNodeCreater creater;
        Transform container;

        /// <summary>
        /// 构造对象池，传入创建对象用的Creater，若传入的Transform为空，则创建一个container
        /// </summary>
        public VLGameObjectPool(IVLGameObjectPoolNodeCreater pCreater, Transform pContainer = null)
        {
            creater = pCreater;
            container = pContainer;
            if (container == null)
            {
                GameObject obj = new GameObject("container");
                container = obj.transform;
            }
            usedList = new List<GameObject>();
            nousedList = new List<GameObject>();
        }

        /// <summary>
        /// The oldest idle object is reused before a new one is created. Init runs only on reuse,
        /// so Create must return a ready object. Every rented object is activated and tracked as
        /// used.
        /// </summary>
        public GameObject Rent(params object[] param)
        {
            GameObject obj = null;
            if (nousedList.Count >= 1)
            {
                obj = nousedList[0];
                creater.Init(ref obj, param);
                nousedList.RemoveAt(0);
            }
            else
            {
                obj = creater.Create(param);
            }
            usedList.Add(obj);
            obj.SetActive(true);
            return obj;
        }

        /// <summary>
        /// Objects not rented from this pool are ignored, so returning one twice has no further
        /// effect.
        /// </summary>
        public void Return(GameObject item)
        {
            if (usedList.Contains(item))
            {
                usedList.Remove(item);
                nousedList.Add(item);
                item.transform.SetParent(container);
                item.SetActive(false);
            }
        }

        /// <summary>
        /// 清空对象池，并摧毁建造出来的对象
        /// </summary>
        public void Clear()
        {
            // Unity's Destroy finishes at frame end while the lists clear at once. The container
            // itself is kept.
            for (int i = 0; i < usedList.Count; i++)
            {
                GameObject.Destroy(usedList[i]);
            }
            for (int i = 0; i < nousedList.Count; i++)
            {
                GameObject.Destroy(nousedList[i]);
            }
            usedList.Clear();
            nousedList.Clear();
        }

    }
}
