/*
 * Holds one response chain's entity id, -1 until it is set, and the GameObjects ignored by that
 * chain. Adding an object already listed returns false and adds no duplicate. Removal and lookup
 * use the list's equality check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRInputEventSystemLib
{
    public class SRResponChainNode
    {
        public int EntityId
        {
            get
            {
                return entityId;
            }

            set
            {
                entityId = value;
            }
        }

        public bool AddIgnoreObject(GameObject go)
        {
            if (ignoreList.Contains(go))
            {
                return false;
            }

            ignoreList.Add(go);
            return true;
        }

        public bool RemoveIgnoreObject(GameObject go)
        {
            return ignoreList.Remove(go);
        }

        public bool ContainInIgnoreList(GameObject go)
        {
            return ignoreList.Contains(go);
        }

        int entityId = -1;
        List<GameObject> ignoreList = new List<GameObject>();
    }
}
