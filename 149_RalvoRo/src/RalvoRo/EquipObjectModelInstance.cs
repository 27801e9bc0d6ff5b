/*
 * Keeps a scene's placed equipment in two forms: the serializable list in data.listEquipObjectData
 * and a GUID-keyed dictionary of EquipObjectInstance wrappers. SetData rebuilds the dictionary
 * from the list, Add and Remove change both together, and Pack reconciles them so the list matches
 * the dictionary before saving. The lookup helpers resolve a GUID either as a top-level object or
 * as a slave inside one. Group membership, master lookup and group deletion are all decided that
 * way.
 */
using LabModel_2_0_0;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalvoRo
{
    public class EquipObjectModelInstance
    {
        /// <summary>
        /// Serialized list; it can hold entries that no dictionary instance owns until Pack drops
        /// them.
        /// </summary>
        public EquipObjectModel data = new EquipObjectModel();
        /// <summary>
        /// Keyed by equipData.GUID; holds at most one instance per GUID, the first one added.
        /// </summary>
        public Dictionary<string, EquipObjectInstance> dicEquipObjectInstance = new Dictionary<string, EquipObjectInstance>();

        public SceneModelInstance sceneModelInstance;
        public void SetData(SceneModelInstance sceneModelInstance, EquipObjectModel data)
        {
            this.sceneModelInstance = sceneModelInstance;
            this.data = data;

            // Cleared first so instances from a previous scene model don't remain; the list itself
            // is not cleared, and AddEquipObjectInstance skips re-adding entries the list already
            // contains.
            dicEquipObjectInstance.Clear();
            foreach (var equipobjData in data.listEquipObjectData)
            {
                AddEquipObjectInstance(equipobjData);
            }
        }

        // 放场景里的
        public void UpdateLibDataByLabObj(EquipObjectData equipObjectData, string msgName, string strGuid)
        {
            // A missing GUID is replaced with a fresh one, so the message below always carries a
            // value; for LabObjDelete such a GUID matches no object and nothing is removed.
            if (string.IsNullOrEmpty(strGuid))
            {
                strGuid = Guid.NewGuid().ToString();
            }
            switch (msgName)
            {
                case "EquipToScene":
                    AddEquipObjectInstance(equipObjectData);
                    break;
                case "LabObjDelete":
                    RemoveEquipObjectInstance(strGuid);
                    break;
            }

            // Any non-empty msgName is broadcast on the Trainer channel, including names the
            // switch above ignores.
            if (!string.IsNullOrEmpty(msgName))
            {
                VLabMsgUtil.SendMsgByChannel(RalvoRo.LabEvent.MsgChannel.Trainer, msgName, strGuid);
            }
        }

        public void AddEquipObjectInstance(EquipObjectData data)
        {
            // Objects without a GUID are logged and rejected, touching neither the list nor the
            // dictionary.
            if (string.IsNullOrEmpty(data.equipData.GUID))
            {
                Debug.LogErrorFormat("equip object guid is empty. labobjtype: {0}, name: {1}", data.equipData.itemData.labObjType, data.equipData.itemData.classAndABName);
                return;
            }

            if (!this.data.listEquipObjectData.Contains(data))
            {
                this.data.listEquipObjectData.Add(data);
            }

            // A second data object with an already registered GUID enters the list but gets no
            // instance; Pack later removes it from the list because no instance references it.
            if (!dicEquipObjectInstance.ContainsKey(data.equipData.GUID))
            {
                var equipObjectInstance = new EquipObjectInstance();
                equipObjectInstance.SetData(sceneModelInstance, data);

                dicEquipObjectInstance.Add(data.equipData.GUID, equipObjectInstance);
            }
        }

        public void RemoveEquipObjectInstance(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return;

            if (dicEquipObjectInstance.ContainsKey(guid))
            {
                dicEquipObjectInstance.Remove(guid);
            }
            foreach (var equipObjectData in data.listEquipObjectData)
            {
                if (equipObjectData.equipData.GUID == guid)
                {
                    // Breaking right after Remove is required, since continuing the foreach over a
                    // list that was just modified would throw; only the first matching entry is
                    // removed.
                    data.listEquipObjectData.Remove(equipObjectData);
                    break;
                }
            }
        }

        public EquipObjectInstance GetEquipObjectInstance(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                if (dicEquipObjectInstance.TryGetValue(guid, out var outValue))
                {
                    return outValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts positions in the dictionary's enumeration order; a negative or too-large index
        /// returns null.
        /// </summary>
        public EquipObjectInstance GetEquipObjectInstance(int index)
        {

            int i = 0;
            foreach (var kv in dicEquipObjectInstance)
            {
                if (i == index)
                {
                    return kv.Value;
                }
                i++;
            }
            return null;
        }

        public Dictionary<string, EquipObjectInstance> GetAllEquipObjectInstance()
        {
            return dicEquipObjectInstance;
        }

        /// <summary>
        /// Searches slaves only when guid is not itself a top-level key, so a top-level GUID yields
        /// null; otherwise returns the first instance whose GetAllSlaveObject contains that GUID.
        /// </summary>
        public EquipObjectInstance GetMasterEquipObjectInstance(string guid)
        {
            if (!dicEquipObjectInstance.ContainsKey(guid))
            {
                foreach (var kv in dicEquipObjectInstance)
                {
                    var equipObjectInstance = kv.Value;
                    var allSlaveObject = equipObjectInstance.GetAllSlaveObject();
                    if (allSlaveObject != null)
                    {
                        foreach (var slaveObject in allSlaveObject)
                        {
                            if (slaveObject.GUID == guid)
                            {
                                return equipObjectInstance;
                            }
                        }
                    }
                }
            }
            return null;
            
        }

        /// <summary>
        /// Tries guid as a top-level object first, then as a slave, and lets the owning instance
        /// decide the group; null when neither lookup finds it.
        /// </summary>
        public List<string> GetDeleteGroupObjects(string guid)
        {
            var instance = GetEquipObjectInstance(guid);
            if (instance == null)
            {
                instance = GetMasterEquipObjectInstance(guid);
            }
            if (instance != null)
            {
                return instance.GetDeleteGroupObjects(guid);
            }
            return null;
        }

        public bool IsSlaveOfGroup(string guid)
        {
            var equipObjectInstance = GetEquipObjectInstance(guid);
            var masterEquipObjectInstance = GetMasterEquipObjectInstance(guid);
            // True only for a GUID known solely as a slave of some master.
            if (equipObjectInstance == null && masterEquipObjectInstance != null)
            {
                return true;
            }
            return false;
        }

        public List<string> GetSlaveIds(string masterGUID)
        {
            if (GetEquipObjectInstance(masterGUID) is EquipObjectInstance instance)
            {
                return instance.GetSlaveIds();
            }
            return null;
        }

        //是否为Group操作物
        public bool IsGroupEquipObjectInstance(string guid)
        {
            // A master counts as a group only if it has slaves; any slave found under a master
            // counts too.
            var equipObjectInstance = GetEquipObjectInstance(guid);
            if (equipObjectInstance != null && equipObjectInstance.HaveSlaveObject())
            {
                return true;
            }
            if (GetMasterEquipObjectInstance(guid) != null)
            {
                return true;
            }
            return false;
        }

        public void Pack()
        {
            // Two passes: first drop list entries that no instance references by identity, then
            // append each instance's data the list lacks and pack that instance. Example: list [A,
            // B] with instances for A and C ends as [A, C].
            List<EquipObjectData> waitDeleteList = new List<EquipObjectData>();
            foreach (var equipObjectData in data.listEquipObjectData)
            {
                if (!containsEquipObjectData(equipObjectData))
                {
                    waitDeleteList.Add(equipObjectData);
                }
            }
            // Removal waits for this second loop because removing inside the enumeration above
            // would throw.
            foreach (var each in waitDeleteList)
            {
                data.listEquipObjectData.Remove(each);
            }

            foreach (var kv in dicEquipObjectInstance)
            {
                var equipObjectData = kv.Value.data;
                if (!data.listEquipObjectData.Contains(equipObjectData))
                {
                    data.listEquipObjectData.Add(equipObjectData);
                }
                kv.Value.Pack();
            }
        }

        bool containsEquipObjectData(EquipObjectData data)
        {
            foreach (var group in dicEquipObjectInstance)
            {
                // Identity, not equality, decides whether a list entry is still owned by an
                // instance.
                if (ReferenceEquals(group.Value.data, data))
                {
                    return true;
                }
            }
            return false;
        }
    }

}
