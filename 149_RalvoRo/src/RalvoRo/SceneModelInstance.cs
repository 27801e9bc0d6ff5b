/*
 * Wraps one scene model and owns wrappers for its camera, steps, teaching info, equipment
 * templates and placed equipment. SetData fills these wrappers, and Pack writes the templates and
 * equipment back to the model. It also hands out group IDs that no template or object in the scene
 * already uses.
 */
using LabModel_2_0_0;
using System.Collections.Generic;

namespace RalvoRo
{
    public class SceneModelInstance
    {
        public SceneModel data = new SceneModel();

        public CameraModelInstance cameraModelInstance = new CameraModelInstance();

        public StepsDataModelInstance stepsDataModelInstance = new StepsDataModelInstance();

        public TeachInfoModelInstance teachInfoModelInstance = new TeachInfoModelInstance();

        public EquipmentTemplateModelInstance equipmentTemplateModelInstance = new EquipmentTemplateModelInstance();

        public EquipObjectModelInstance equipObjectModelInstance = new EquipObjectModelInstance();

        public int ID => data.ID;

        /// <summary>
        /// Static, so the counter is shared by all scenes and only ever grows.
        /// </summary>
        internal static int GroupCounter = 0;

        /// <summary>
        /// Increments the shared counter until the value is free in the given scene. Example: with
        /// the counter at 0 and groups 1 and 2 taken, it returns 3 and leaves the counter at 3.
        /// </summary>
        public static int NextLabObjID(SceneModelInstance sceneModelInstance)
        {
            int nextLabobjID = ++GroupCounter;
            while (sceneModelInstance.ContainsGroup(nextLabobjID))
            {
                nextLabobjID = ++GroupCounter;
            }
            return nextLabobjID;
        }
        public void SetData(SceneModel data)
        {
            this.data = data;
            //1相机模块
            cameraModelInstance.SetData(data.cameraModel);
            stepsDataModelInstance.SetData(data.stepsDataModel);
            teachInfoModelInstance.SetData(data.teachInfoModel);
            // Both equipment wrappers receive this scene so their items can reach it.
            equipmentTemplateModelInstance.SetData(this, data.equipmentTemplateModel);
            equipObjectModelInstance.SetData(this, data.equipObjectModel);
        }

        /// <summary>
        /// Scans templates first, then placed objects, matching on GroupID.
        /// </summary>
        public bool ContainsGroup(int groupID)
        {
            foreach (var template in equipmentTemplateModelInstance.dicEquipTemplateInstance)
            {
                if (template.Value.GroupID == groupID)
                {
                    return true;
                }
            }
            foreach (var obj in equipObjectModelInstance.dicEquipObjectInstance)
            {
                if (obj.Value.GroupID == groupID)
                {
                    return true;
                }
            }

            return false;
        }

        public void Pack()
        {
            // induceData is refreshed from OldLabDataAccessor on every pack, before templates and
            // objects are packed.
            data.induceData = OldLabDataAccessor.GetJson();

            equipmentTemplateModelInstance.Pack();
            equipObjectModelInstance.Pack();
        }

        public List<string> GetSlaveIds(string masterGUID)
        {
            return equipObjectModelInstance.GetSlaveIds(masterGUID);
        }
    }
}
