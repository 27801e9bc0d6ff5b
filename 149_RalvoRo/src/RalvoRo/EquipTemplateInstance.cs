/*
 * Wraps one EquipTemplateData for a scene: the count, unlimited and fixed flags read and write the
 * data directly, while GUID, type, name and group come through an EquipInstance built from
 * data.equipData in SetData. SetData must run before those identity properties are read, and Pack
 * forwards to the EquipInstance.
 */
using LabModel_2_0_0;

using LitJson;

namespace RalvoRo
{
    public class EquipTemplateInstance
    {
        public EquipTemplateData data = new EquipTemplateData();
        public EquipInstance equipInstance = new EquipInstance();

        public SceneModelInstance sceneModelInstance;

        public string GUID => equipInstance.GUID;

        public int LabObjectType => equipInstance.LabObjectType;

        public string ObjName => equipInstance.ObjName;

        public string ResourceName
        {
            get
            {
                // Looks up the object's labObjType in AppData.LabObjUnitManager, returning an
                // empty string when no unit is registered for it.
                var labObjUnit = AppData.LabObjUnitManager.FindObjUnit(equipInstance.data.itemData.labObjType);
                if (labObjUnit != null)
                {
                    return labObjUnit.ResourceName;
                }
                return string.Empty;
            }
        }

        public int NumCount
        {
            get { return data.numCount; }
            set { data.numCount = value; }
        }

        public bool IsNotLimit
        {
            get { return data.isNotLimit; }
            set { data.isNotLimit = value; }
        }

        public int GroupID => equipInstance.GroupID;

        public bool IsFixed
        {
            get => data.isFixed;
            set => data.isFixed = value;
        }

        /// <summary>
        /// Parses the item's JSON anew on every read, so each access builds a new DrugData.
        /// </summary>
        public DrugData DrugInfo =>
            DrugData.ParseFromJson(JsonMapper.ToObject(data.equipData.itemData.commonJsonData.jsonData));

        public void SetData(SceneModelInstance sceneModelInstance, EquipTemplateData data)
        {
            this.sceneModelInstance = sceneModelInstance;
            this.data = data;
            equipInstance.SetData(data.equipData);
        }
        public void Pack()
        {
            equipInstance.Pack();
        }
    }
}
