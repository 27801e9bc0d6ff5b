/*
 * Keeps two registries. One holds event objects bound to GameObjects, keyed by instance id. The
 * other is three ordered lists of handlers called on update, late update and fixed update. Process
 * drops bindings whose GameObject is gone, and CleanAllEventObjects destroys all of them,
 * including the shared CommonEvent object. Handler registration is deferred: RegistProcess and
 * UnRegistProcess only queue changes, and each of Update, LateUpdate and FixUpdate applies its
 * queue, removals first, before calling its handlers.
 */
using SRInputDeviceLib;
using System.Collections.Generic;
using UnityEngine;

namespace SRInputEventSystemLib
{
    class SREventObjManager : ISREventObjManager
    {
        /// <summary>
        /// Shared event object on the persistent CommonEvent GameObject. It is also stored in
        /// m_dicBindId under that GameObject's id.
        /// </summary>
        private ISREventObject m_CommonEventObj;
        public ISREventObject CreateEventObj()
        {
            // Returns a new unbound SREventObject that is not added to the registry.
            return System.Activator.CreateInstance(typeof(SREventObject)) as ISREventObject;
        }

        public int BindEventObject(GameObject obj,out ISREventObject evObj)
        {
            evObj = null;
            if (obj == null)
            {
                // A null object gets this sentinel instead of an id, and evObj stays null.
                return 20000000;
            }

            ISREventObject tempEvObj;
            int nObjId = obj.GetInstanceID();
            // Only the first bind for a GameObject creates an entry. A repeat bind logs, leaves
            // evObj null and returns 0; the existing object can then be fetched with
            // GetEventObjectByGameObject.
            if (!m_dicBindId.TryGetValue(nObjId, out tempEvObj))
            {
                tempEvObj = System.Activator.CreateInstance(typeof(SREventObject)) as ISREventObject;
                tempEvObj.gameobject = obj;
                m_dicBindId.Add(nObjId, tempEvObj);
                evObj = tempEvObj;
                return nObjId;
            }

            Debug.Log(obj.name + " be already bind EventObject");

            return 0;
        }

        public int GetEventObjectId(GameObject obj)
        {
            return obj.GetInstanceID();
        }

        public void DestroyEventObjectByGameObject(GameObject obj)
        {
            // Null or unbound objects are ignored. Otherwise the event object is destroyed and its
            // entry removed.
            var evObj = GetEventObjectByGameObject(obj);
            if (evObj == null)
            {
                return;
            }

            evObj.Destroy();
            m_dicBindId.Remove(obj.GetInstanceID());
        }

        public ISREventObject GetEventObjectByGameObject(GameObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            ISREventObject tempEvObj;
            if (m_dicBindId.TryGetValue(obj.GetInstanceID(), out tempEvObj))
            {
                return tempEvObj;
            }

            return null;
        }

        public void CleanAllEventObjects()
        {
            // Destroy runs on each registered event object and on the common object, and then both
            // the field and the registry are emptied.
            foreach (var item in m_dicBindId)
            {
                item.Value.Destroy();
            }

            if (m_CommonEventObj != null)
            {
                m_CommonEventObj.Destroy();
            }
            m_CommonEventObj = null;
            m_dicBindId.Clear();
        }

        public ISREventObject GetEventObjectByID(int objId)
        {
            ISREventObject tempEvObj;
            if (m_dicBindId.TryGetValue(objId, out tempEvObj))
            {
                return tempEvObj;
            }

            return null;
        }

        public void DestroyEventObjectByID(int objId)
        {
            ISREventObject tempEvObj;
            if (m_dicBindId.TryGetValue(objId, out tempEvObj))
            {
                if (tempEvObj != null)
                {
                    tempEvObj.Destroy();
                }

                m_dicBindId.Remove(objId);
            }
        }

        public void SetCommonEventObj(ISREventObject evObj)
        {
            // Only the first call takes effect, and later calls keep the existing common object
            // and ignore evObj. The CommonEvent GameObject is reused if it is found by name,
            // created otherwise, and kept across scene loads.
            if (m_CommonEventObj == null)
            {
                var go = GameObject.Find("CommonEvent");
                if (go == null)
                {
                    go = new GameObject("CommonEvent");
                }
                GameObject.DontDestroyOnLoad(go);

                m_CommonEventObj = evObj;
                m_CommonEventObj.gameobject = go;
                // Dictionary.Add throws if this GameObject's id is already bound, for example
                // through BindEventObject.
                m_dicBindId.Add(go.GetInstanceID(), m_CommonEventObj);
            }
        }

        public ISREventObject GetCommonEventObj()
        {
            return m_CommonEventObj;
        }

        public void Process()
        {
            //移除了没有gamobject的evObject
            foreach (var item in m_dicBindId)
            {
                // A destroyed Unity object compares equal to null, so this catches GameObjects
                // destroyed without a call to DestroyEventObjectByGameObject.
                if (item.Value.gameobject == null)
                {
                    m_listDel.Add(item.Key);
                }
            }

            // Keys are collected first and removed in this second pass, because removing from a
            // Dictionary while enumerating it throws.
            foreach (var item in m_listDel)
            {
                ISREventObject tempEvObj = null;
                if (m_dicBindId.TryGetValue(item, out tempEvObj))
                {
                    tempEvObj.Destroy();
                    m_dicBindId.Remove(item);
                }
            }

            m_listDel.Clear();
        }

        /// <summary>
        /// A component that implements several handler interfaces joins each matching live list,
        /// and one already in a list is skipped there. An nIndex of -1, or an nIndex past the
        /// list's count, appends; otherwise the component is inserted at nIndex and later handlers
        /// shift back. Example: with 3 handlers, nIndex 1 makes it second and nIndex 5 appends. An
        /// index below -1 reaches List.Insert, which throws.
        /// </summary>
        public void AddProcess(ISREventComponent component, int nIndex = -1)
        {
            if (component == null)
            {
                return;
            }

            if (component is ISREventUpdateHandler && !listUpdate.Contains(component as ISREventUpdateHandler))
            {
                if (nIndex == -1 || listUpdate.Count < nIndex)
                {
                    listUpdate.Add(component as ISREventUpdateHandler);
                }
                else
                {
                    listUpdate.Insert(nIndex, component as ISREventUpdateHandler);
                }
            }

            if (component is ISREventLateUpdateHandler && !listLateUpdate.Contains(component as ISREventLateUpdateHandler))
            {
                if (nIndex == -1 || listLateUpdate.Count < nIndex)
                {
                    listLateUpdate.Add(component as ISREventLateUpdateHandler);
                }
                else
                {
                    listLateUpdate.Insert(nIndex, component as ISREventLateUpdateHandler);
                }
            }

            if (component is ISREventFixedUpdateHandler && !listFixUpdate.Contains(component as ISREventFixedUpdateHandler))
            {
                if (nIndex == -1 || listFixUpdate.Count < nIndex)
                {
                    listFixUpdate.Add(component as ISREventFixedUpdateHandler);
                }
                else
                {
                    listFixUpdate.Insert(nIndex, component as ISREventFixedUpdateHandler);
                }
            }
        }

        /// <summary>
        /// Queues the component, with its index, for each handler kind it implements. It goes live
        /// at the start of the next matching pass. Components whose gameobject is null are dropped,
        /// and duplicate queue entries have no effect because AddProcess skips components already
        /// listed.
        /// </summary>
        public void RegistProcess(ISREventComponent component, int nIndex = -1)
        {
            if (component == null)
            {
                return;
            }

            if (component.gameobject == null)
            {
                return;
            }

            if (component is ISREventUpdateHandler)
            {
                listUpdateAdd.Add(new ComponentAddInfo(component, nIndex));
            }

            if (component is ISREventLateUpdateHandler)
            {
                listLateUpdateAdd.Add(new ComponentAddInfo(component, nIndex));
            }

            if (component is ISREventFixedUpdateHandler)
            {
                listFixUpdateAdd.Add(new ComponentAddInfo(component, nIndex));
            }
        }

        /// <summary>
        /// First cancels the earliest pending add for each handler kind the component implements.
        /// It then queues one removal per kind, so a component registered once and unregistered
        /// before the next pass never goes live.
        /// </summary>
        public void UnRegistProcess(ISREventComponent component)
        {
            if (component == null)
            {
                return;
            }

            if (component is ISREventUpdateHandler)
            {
                ComponentAddInfo removeInfo = null;
                foreach (var info in listUpdateAdd)
                {
                    if (info.component.Equals(component))
                    {
                        removeInfo = info;
                        break;
                    }
                }

                if (removeInfo != null)
                {
                    listUpdateAdd.Remove(removeInfo);
                }
            }

            if (component is ISREventLateUpdateHandler)
            {
                ComponentAddInfo removeInfo = null;
                foreach (var info in listLateUpdateAdd)
                {
                    if (info.component.Equals(component))
                    {
                        removeInfo = info;
                        break;
                    }
                }

                if (removeInfo != null)
                {
                    listLateUpdateAdd.Remove(removeInfo);
                }
            }

            if (component is ISREventFixedUpdateHandler)
            {
                ComponentAddInfo removeInfo = null;
                foreach (var info in listFixUpdateAdd)
                {
                    if (info.component.Equals(component))
                    {
                        removeInfo = info;
                        break;
                    }
                }

                if (removeInfo != null)
                {
                    listFixUpdateAdd.Remove(removeInfo);
                }
            }

            if (component is ISREventUpdateHandler && !listUpdateDel.Contains(component as ISREventUpdateHandler))
                listUpdateDel.Add(component as ISREventUpdateHandler);

            if (component is ISREventLateUpdateHandler && !listLateUpdateDel.Contains(component as ISREventLateUpdateHandler))
                listLateUpdateDel.Add(component as ISREventLateUpdateHandler);

            if (component is ISREventFixedUpdateHandler && !listFixUpdateDel.Contains(component as ISREventFixedUpdateHandler))
                listFixUpdateDel.Add(component as ISREventFixedUpdateHandler);
        }

        /// <summary>
        /// Removes the component at once from every live list it is in. The passes call it for
        /// queued removals.
        /// </summary>
        public void DelProcess(ISREventComponent component)
        {
            if (component == null)
            {
                return;
            }

            if (component is ISREventUpdateHandler && listUpdate.Contains(component as ISREventUpdateHandler))
                listUpdate.Remove(component as ISREventUpdateHandler);

            if (component is ISREventLateUpdateHandler && listLateUpdate.Contains(component as ISREventLateUpdateHandler))
                listLateUpdate.Remove(component as ISREventLateUpdateHandler);

            if (component is ISREventFixedUpdateHandler && listFixUpdate.Contains(component as ISREventFixedUpdateHandler))
                listFixUpdate.Remove(component as ISREventFixedUpdateHandler);
        }

        public void Update()
        {
            // DelProcess and AddProcess touch all three live lists. So whichever pass runs first
            // applies a multi-kind component's queued change everywhere, and the other passes'
            // entries then find nothing to do. Because removals run before adds, unregistering and
            // then registering again in the same frame leaves the component listed.
            foreach (var item in listUpdateDel)
            {
                if (item != null)
                    DelProcess(item as ISREventComponent);
            }

            foreach (var item in listUpdateAdd)
            {
                if (item != null)
                    AddProcess(item.component, item.nIndex);
            }

            if (listUpdateDel.Count > 0)
                listUpdateDel.Clear();

            if (listUpdateAdd.Count > 0)
                listUpdateAdd.Clear();

            // Handlers here should use RegistProcess and UnRegistProcess. Calling AddProcess or
            // DelProcess from OnUpdate changes listUpdate during this foreach, and List<T> then
            // throws InvalidOperationException.
            foreach (var component in listUpdate)
            {
                component.OnUpdate();
            }
        }

        public void LateUpdate()
        {
            foreach (var item in listLateUpdateDel)
            {
                if (item != null)
                    DelProcess(item as ISREventComponent);
            }

            foreach (var item in listLateUpdateAdd)
            {
                if (item != null)
                    AddProcess(item.component, item.nIndex);
            }

            if (listLateUpdateDel.Count > 0)
                listLateUpdateDel.Clear();

            if (listLateUpdateAdd.Count > 0)
                listLateUpdateAdd.Clear();

            // Iterated by index. The pending lists are cleared before it, so queue changes made by
            // late-update handlers during this loop are applied on the next pass.
            for (int i = 0; i < listLateUpdate.Count; ++i)
            {
                listLateUpdate[i].OnLateUpdate();
            }
        }


        public void FixUpdate()
        {
            foreach (var item in listFixUpdateDel)
            {
                if (item != null)
                    DelProcess(item as ISREventComponent);
            }

            foreach (var item in listFixUpdateAdd)
            {
                if (item != null)
                    AddProcess(item.component, item.nIndex);
            }

            if (listFixUpdateDel.Count > 0)
                listFixUpdateDel.Clear();

            if (listFixUpdateAdd.Count > 0)
                listFixUpdateAdd.Clear();

            // Same ordering as LateUpdate: queue changes made during these callbacks are applied
            // on the next pass.
            for (int i = 0; i < listFixUpdate.Count; ++i)
            {
                listFixUpdate[i].OnFixedUpdate();
            }
        }

        /// <summary>
        /// Event objects keyed by GameObject instance id, including the common object.
        /// </summary>
        private Dictionary<int, ISREventObject> m_dicBindId = new Dictionary<int, ISREventObject>();
        /// <summary>
        /// Scratch list of keys for Process, emptied at the end of each call.
        /// </summary>
        private List<int> m_listDel = new List<int>();

        /// <summary>
        /// Live handler lists, called in list order on each pass.
        /// </summary>
        private List<ISREventUpdateHandler> listUpdate = new List<ISREventUpdateHandler>();
        private List<ISREventLateUpdateHandler> listLateUpdate = new List<ISREventLateUpdateHandler>();
        private List<ISREventFixedUpdateHandler> listFixUpdate = new List<ISREventFixedUpdateHandler>();

        /// <summary>
        /// Pending adds with their requested index, drained at the start of the matching pass.
        /// </summary>
        private List<ComponentAddInfo> listUpdateAdd = new List<ComponentAddInfo>();
        private List<ComponentAddInfo> listLateUpdateAdd = new List<ComponentAddInfo>();
        private List<ComponentAddInfo> listFixUpdateAdd = new List<ComponentAddInfo>();

        /// <summary>
        /// Pending removals, drained in each pass before the pending adds.
        /// </summary>
        private List<ISREventUpdateHandler> listUpdateDel = new List<ISREventUpdateHandler>();
        private List<ISREventLateUpdateHandler> listLateUpdateDel = new List<ISREventLateUpdateHandler>();
        private List<ISREventFixedUpdateHandler> listFixUpdateDel = new List<ISREventFixedUpdateHandler>();
    }
}
