/*
 * Wraps one piece of equipment's EquipData and mirrors it as a tree: a CommonJsonDataInstance for
 * its JSON and one child EquipInstance per slave item in its group data. SetData must run first;
 * it rebinds the JSON wrapper and rebuilds the slave tree recursively. Grouping state lives in
 * data.groupData, and GroupID keeps the group number and the JSON's LuaData.CompositeId in step.
 * The delete and GUID queries walk the tree, and Pack fills in a missing resource name before
 * saving.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using LabModel_2_0_0;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    public class EquipInstance
    {
        public EquipData data = new EquipData();

        public CommonJsonDataInstance commonJsonDataInstance = new CommonJsonDataInstance();

        /// <summary>
        /// Direct slaves only, in the order of groupData.listSlaveItem; deeper levels sit inside
        /// each slave's own list.
        /// </summary>
        public List<EquipInstance> listSlaveEquipInstance = new List<EquipInstance>();

        public string GUID
        {
            get
            {
                return data.GUID;
            }
        }

        public string ObjName
        {
            get
            {
                // Looked up on every read; an unknown type gives an empty string.
                LabObjUnit unit = AppData.LabObjUnitManager.FindObjUnit(data.itemData.labObjType);

                if (unit != null)
                {
                    return unit.Name;
                }

                return string.Empty;
            }
        }

        public int LabObjectType
        {
            get
            {
                return data.itemData.labObjType;
            }
        }

        public Vector3 Position
        {
            get
            {
                if (data.transformInfo != null)
                {
                    return new Vector3(data.transformInfo.posX, data.transformInfo.posY, data.transformInfo.posZ);
                }

                return Vector3.zero;
            }
        }

        public Quaternion LocalRotation
        {
            get
            {
                if (data.transformInfo != null)
                {
                    // Stored as raw quaternion components, not Euler angles; without transformInfo
                    // the identity rotation is used.
                    return new Quaternion(data.transformInfo.rotateX, data.transformInfo.rotateY, data.transformInfo.rotateZ, data.transformInfo.rotateW);
                }

                return Quaternion.identity;
            }
        }

        public JsonData JsonData
        {
            get
            {
                return commonJsonDataInstance.JsonData;
            }
        }

        public List<EquipInstance> ListSlaveEquipInstance
        {
            get
            {
                return listSlaveEquipInstance;
            }
        }

        /// <summary>
        /// 0 stands for no group: it is returned without groupData, and AddSlaveObject uses it to
        /// decide whether an ID is still needed. The setter does nothing when groupData is null.
        /// </summary>
        public int GroupID
        {
            get
            {
                if (data.groupData != null)
                {
                    return data.groupData.groupID;
                }

                return 0;
            }
            set
            {
                if (data.groupData != null)
                {
                    data.groupData.groupID = value;

                    commonJsonDataInstance.GroupID = value;
                }
            }
        }

        /// <summary>
        /// Defaults to ALL when the object has no group data.
        /// </summary>
        public DelStrategy DelStrategy
        {
            get
            {
                if (data.groupData != null)
                {
                    return data.groupData.delStrategy;
                }

                return DelStrategy.ALL;
            }
        }

        public void SetData(EquipData data)
        {
            this.data = data;

            // Runs after data is replaced; it hands the new record's JSON holder and type to the
            // wrapper, which adds the unit's LuaAgent.
            commonJsonDataInstance.SetData(data.itemData.commonJsonData, data.itemData.labObjType);

            // Cleared before rebuilding so calling SetData again does not duplicate slaves; each
            // slave's SetData builds its own subtree in turn.
            listSlaveEquipInstance.Clear();

            if (data.groupData != null)
            {
                foreach (EquipData equipDataItem in data.groupData.listSlaveItem)
                {
                    addSlaveEquipInstance(equipDataItem);
                }
            }
        }

        private void addSlaveEquipInstance(EquipData equipData)
        {
            EquipInstance equipInstance = new EquipInstance();
            equipInstance.SetData(equipData);
            listSlaveEquipInstance.Add(equipInstance);
        }

        /// <summary>
        /// Acts only when masterGUID is this object's GUID; otherwise the call does nothing.
        /// </summary>
        public void AddSlaveObject(SceneModelInstance sceneModelInstance, string masterGUID, string slaveGUID, int slaveObjType, DelStrategy delStrategy, EquipData equipData)
        {
            if (data.GUID == masterGUID)
            {
                // groupData must exist before GroupID is assigned, because the GroupID setter
                // ignores the value without it.
                if (data.groupData == null)
                {
                    data.groupData = new GroupData();
                }

                // A group ID is drawn from the scene only for the first slave; later slaves keep
                // the existing ID, while the latest delStrategy replaces the earlier one.
                if (GroupID == 0)
                {
                    GroupID = SceneModelInstance.NextLabObjID(sceneModelInstance);
                }

                data.groupData.delStrategy = delStrategy;

                if (!data.groupData.listSlaveItem.Contains(equipData))
                {
                    data.groupData.listSlaveItem.Add(equipData);
                }

                addSlaveEquipInstance(equipData);
            }
        }

        //masterGUID作为组分组时，包含其下所有层级的子对象
        public List<EquipInstance> GetAllSlaveObject()
        {
            // Direct slaves come first, then each slave's own descendants in turn. For a master
            // with slaves A and B where A owns A1, the result is [A, B, A1].
            List<EquipInstance> listAllSlave = new List<EquipInstance>();
            listAllSlave.AddRange(listSlaveEquipInstance);

            foreach (EquipInstance slaveEquipInstance in listSlaveEquipInstance)
            {
                List<EquipInstance> result = slaveEquipInstance.GetAllSlaveObject();
                listAllSlave.AddRange(result);
            }

            return listAllSlave;
        }

        private List<string> getAllGUID(bool includeMasterGUID)
        {
            List<string> result = new List<string>();

            // The master's GUID, when requested, comes first, followed by the slaves in
            // GetAllSlaveObject order.
            if (includeMasterGUID)
            {
                string guid = GUID;
                result.Add(guid);
            }

            List<EquipInstance> listGUID = GetAllSlaveObject();

            if (listGUID != null)
            {
                foreach (EquipInstance eleInstance in listGUID)
                {
                    string guid = eleInstance.GUID;
                    result.Add(guid);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the other GUIDs to delete together with guid, or null when nothing else goes.
        /// With master M and slave S: under ALL, deleting S gives [M] and deleting M gives [S];
        /// under CHILD only deleting M gives [S]; MASTEROBJ gives null either way.
        /// </summary>
        public List<string> GetDeleteGroupObjects(string guid)
        {
            DelStrategy delStrategy = DelStrategy;
            switch (delStrategy)
            {
                case DelStrategy.ALL:
                    {
                        List<string> guids = getAllGUID(true);
                        // Remove drops only the first match, so guid itself is excluded once.
                        guids.Remove(guid);
                        return guids;
                    }
                case DelStrategy.MASTEROBJ:
                    {
                        if (GUID == guid)
                        {
                            return null;
                        }

                        break;
                    }
                case DelStrategy.CHILD:
                    {
                        string masterGUID = GUID;
                        if (masterGUID == guid)
                        {
                            List<string> guids = getAllGUID(true);
                            guids.Remove(masterGUID);
                            return guids;
                        }
                        break;
                    }
            }

            return null;
        }

        public List<string> GetSlaveIds()
        {
            return getAllGUID(false);
        }

        /// <summary>
        /// Fills classAndABName from the unit's ResourceName only when it is empty; an existing
        /// name is kept, and an unknown type leaves it empty.
        /// </summary>
        public void Pack()
        {
            if (string.IsNullOrEmpty(data.itemData.classAndABName))
            {
                LabObjUnit unit = AppData.LabObjUnitManager.FindObjUnit(data.itemData.labObjType);

                if (unit != null)
                {
                    data.itemData.classAndABName = unit.ResourceName;
                }
            }
        }
    }
}
