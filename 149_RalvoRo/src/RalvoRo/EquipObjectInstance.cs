/*
 * Pairs a placed equipment record, EquipObjectData, with an EquipInstance built from its
 * equipData, and passes most queries and grouping calls through to it. SetData links the record
 * and the scene model needed for new group IDs, then rebuilds the EquipInstance. Pack updates the
 * saved transform from the live scene object just before saving.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using LabModel_2_0_0;

namespace RalvoRo
{
    public class EquipObjectInstance
    {
        public EquipObjectInstance()
        {
            // Created here so the forwarding members have a target; until SetData runs it holds a
            // default EquipData.
            equipInstance = new EquipInstance();
        }

        public EquipObjectData data = new EquipObjectData();

        /// <summary>
        /// Set by SetData and passed to AddSlaveObject, which draws new group IDs from it.
        /// </summary>
        public SceneModelInstance sceneModelInstance;

        public EquipInstance equipInstance;

        public string GUID
        {
            get
            {
                return equipInstance.GUID;
            }
        }

        public int LabObjectType
        {
            get
            {
                return equipInstance.LabObjectType;
            }
        }

        public JsonData JsonData
        {
            get
            {
                return equipInstance.JsonData;
            }
        }

        public Vector3 Position
        {
            get
            {
                return equipInstance.Position;
            }
        }

        public Quaternion LocalRotation
        {
            get
            {
                return equipInstance.LocalRotation;
            }
        }

        public int GroupID
        {
            get
            {
                return equipInstance.GroupID;
            }
        }

        public bool IsFixed
        {
            get
            {
                return data.isFixed;
            }
            set
            {
                data.isFixed = value;
            }
        }

        public DrugData DrugInfo
        {
            get
            {
                // Parsed afresh on every read from the same CommonJsonData object the
                // EquipInstance edits, so LuaAgent and group changes are seen; null when there is
                // no usable drug data.
                return DrugData.ParseFromJson(JsonMapper.ToObject(data.equipData.itemData.commonJsonData.jsonData));
            }
        }

        private EquipObjectType _equipObjectType;

        private EquipTemplateInstance _equipTemplateInstance;

        public EquipObjectType EquipObjectType
        {
            get { return _equipObjectType; }
            set { _equipObjectType = value; }
        }

        public EquipTemplateInstance EquipTemplateInstance
        {
            get { return _equipTemplateInstance; }
            set { _equipTemplateInstance = value; }
        }

        /// <summary>
        /// this.data is set before equipInstance is rebuilt from data.equipData, which also
        /// recreates all slave instances.
        /// </summary>
        public void SetData(SceneModelInstance sceneModelInstance, EquipObjectData data)
        {
            this.sceneModelInstance = sceneModelInstance;
            this.data = data;
            equipInstance.SetData(data.equipData);
        }

        public void AddSlaveObject(string masterGUID, string slaveGUID, int slaveObjType, DelStrategy delStrategy, EquipData equipData)
        {
            equipInstance.AddSlaveObject(sceneModelInstance, masterGUID, slaveGUID, slaveObjType, delStrategy, equipData);
        }

        //masterGUID作为组分组时，包含其下所有层级的子对象
        public List<EquipInstance> GetAllSlaveObject()
        {
            return equipInstance.GetAllSlaveObject();
        }

        public List<string> GetDeleteGroupObjects(string guid)
        {
            return equipInstance.GetDeleteGroupObjects(guid);
        }

        public List<string> GetSlaveIds()
        {
            return equipInstance.GetSlaveIds();
        }

        //masterObj是否包含slaveObj
        public bool HaveSlaveObject()
        {
            // Counts direct slaves only, so deeper levels don't matter here.
            return equipInstance.listSlaveEquipInstance.Count > 0;
        }

        public void Pack()
        {
            equipInstance.Pack();

            // The scene object is looked up by GUID; if none exists the saved transform stays as
            // it was.
            GameObject goInstance = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(GUID);

            if (goInstance != null)
            {
                // Position and rotation are world values while scale is local, so a scaled parent
                // is not reflected in the saved scale.
                data.equipData.transformInfo.posX = goInstance.transform.position.x;
                data.equipData.transformInfo.posY = goInstance.transform.position.y;
                data.equipData.transformInfo.posZ = goInstance.transform.position.z;

                data.equipData.transformInfo.rotateX = goInstance.transform.rotation.x;
                data.equipData.transformInfo.rotateY = goInstance.transform.rotation.y;
                data.equipData.transformInfo.rotateZ = goInstance.transform.rotation.z;
                data.equipData.transformInfo.rotateW = goInstance.transform.rotation.w;

                data.equipData.transformInfo.scaleX = goInstance.transform.localScale.x;
                data.equipData.transformInfo.scaleY = goInstance.transform.localScale.y;
                data.equipData.transformInfo.scaleZ = goInstance.transform.localScale.z;
            }
        }
    }
}
