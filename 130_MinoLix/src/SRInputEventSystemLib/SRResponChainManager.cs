/*
 * Maps GameObjects to response-chain nodes keyed by instance id. Node 0 is created in the
 * constructor as the fallback, and RemoveDict refuses to delete it. An object's chain is found by
 * walking up from it through its transform parents to the first registered one, or to node 0 if
 * none is registered. An object on that node's ignore list resolves to 0 instead.
 * ActiveResponChain stores the chosen id and passes it to SRVLInputManager.SetActiveResponID.
 */
using System.Collections.Generic;
using UnityEngine;
using Autofac;

namespace SRInputEventSystemLib
{
    [RegisterAttribute(Singleton = true)]
    public class SRResponChainManager : ISRResponChainManager
    {
        /// <summary>
        /// Overwritten by every search and by GetNodeById; it only carries a lookup result within
        /// one call.
        /// </summary>
        SRResponChainNode tempResponChain = null;
        /// <summary>
        /// Stays -1 until a chain is activated.
        /// </summary>
        int currentActiveResponChainId = -1;
        Dictionary<int, SRResponChainNode> responChainDict = new Dictionary<int, SRResponChainNode>();

        public SRResponChainManager()
        {
            AddToDict(0);
        }

        public int SetResponChainObject(GameObject go)
        {
            // Registering an object that is already registered keeps its node and ignore list, and
            // the instance id is returned either way.
            AddToDict(go);
            return go.GetInstanceID();
        }

        public bool RemoveResponChainObject(GameObject go)
        {
            if (go == null)
            {
                return false;
            }

            return RemoveDict(go.GetInstanceID());
        }

        public int GetResponChainByGameObejct(GameObject go)
        {
            tempResponChain = SearchResponChain(go);
            // Only the object passed in is checked against the ignore list, not the ancestors
            // walked through. Example: child C of registered parent P resolves to P's id, or to 0
            // if C is on P's ignore list.
            if (tempResponChain.ContainInIgnoreList(go))
            {
                return 0;
            }

            return tempResponChain.EntityId;
        }

        public void ActiveResponChain(GameObject go)
        {
            tempResponChain = SearchResponChain(go);
            if (tempResponChain.ContainInIgnoreList(go))
            {
                currentActiveResponChainId = 0;
            }
            else
            {
                currentActiveResponChainId = tempResponChain.EntityId;
            }

            // The input manager is updated even when the object resolves to 0.
            SRInputDeviceLib.SRVLInputManager.SetActiveResponID(currentActiveResponChainId);
        }

        public bool ActiveResponChain(int responChainId)
        {
            // Unregistered ids are rejected and leave the active id unchanged.
            if (responChainDict.ContainsKey(responChainId))
            {
                SRInputDeviceLib.SRVLInputManager.SetActiveResponID(responChainId);
                currentActiveResponChainId = responChainId;
                return true;
            }

            return false;
        }

        public bool AddIgnoreObjectIntoChain(GameObject go)
        {
            // The object joins the ignore list of the chain that owns it. That is its own node if
            // it is registered, else the nearest registered ancestor's node, else node 0.
            tempResponChain = SearchResponChain(go);
            if (tempResponChain != null)
            {
                return tempResponChain.AddIgnoreObject(go);
            }
            else
            {
                return responChainDict[0].AddIgnoreObject(go);
            }
        }

        public bool RemoveIgnoreObjectFromChain(GameObject go)
        {
            tempResponChain = SearchResponChain(go);
            if (tempResponChain != null)
            {
                return tempResponChain.RemoveIgnoreObject(go);
            }
            else
            {
                return responChainDict[0].RemoveIgnoreObject(go);
            }
        }

        private void AddToDict(GameObject gameObject)
        {
            int responChainId = gameObject.GetInstanceID();
            if (!responChainDict.ContainsKey(responChainId))
            {
                SRResponChainNode responNode = new SRResponChainNode();
                responNode.EntityId = responChainId;
                responChainDict[responChainId] = responNode;
            }
        }

        private void AddToDict(int responChainId)
        {
            if (!responChainDict.ContainsKey(responChainId))
            {
                SRResponChainNode responNode = new SRResponChainNode();
                responNode.EntityId = responChainId;
                responChainDict[responChainId] = responNode;
            }
        }

        private bool RemoveDict(int responChainId)
        {
            // Node 0 is the fallback, so it can never be removed.
            if (responChainId == 0)
            {
                return false;
            }

            return responChainDict.Remove(responChainId);
        }

        private SRResponChainNode GetNodeById(int responChainId)
        {
            if (responChainDict.ContainsKey(responChainId))
            {
                // Unregistered ids fall back to node 0. SearchResponChain reads an EntityId of 0
                // as nothing registered at this level and keeps climbing.
                return tempResponChain = responChainDict[responChainId];
            }

            return responChainDict[0];
        }

        /// <summary>
        /// 通过go在链表中获取对应的node
        /// </summary>
        private SRResponChainNode SearchResponChain(GameObject go)
        {
            if (go == null)
            {
                return responChainDict[0];
            }

            Transform transform = go.transform;
            SRResponChainNode responChain = null;
            // Example: for the path A/B/C with only A registered, C and B each map to node 0, so
            // the loop climbs on and returns A's node.
            do
            {
                responChain = GetNodeById(transform.gameObject.GetInstanceID());
                if (responChain.EntityId != 0)
                {
                    return responChain;
                }

                transform = transform.parent;

            } while (transform != null);

            return responChainDict[0];
        }
    }
}
