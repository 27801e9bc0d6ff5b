using System.Collections.Generic;

namespace LabModel_2_0_0
{
    /// <summary>
    /// The lab document of version 2.0.0 as LitJson maps it: public fields named as the JSON keys.
    /// </summary>
    public class LabModel
    {
        public string version = "2.0.0";
        public string createTime = "";
        public int currentSceneID;
        public ResModel resModel = new ResModel();
        public List<SceneModel> labScenes = new List<SceneModel>();
        public SettingModel settingModel = new SettingModel();
    }

    /// <summary>The lab's resources (the lab keeps them in its Resource folder).</summary>
    public class ResModel
    {
    }

    public class SceneModel
    {
        public int ID;
        public string induceData = "";
        public CameraModel cameraModel = new CameraModel();
        public StepsDataModel stepsDataModel = new StepsDataModel();
        public TeachInfoModel teachInfoModel = new TeachInfoModel();
        public EquipmentTemplateModel equipmentTemplateModel = new EquipmentTemplateModel();
        public EquipObjectModel equipObjectModel = new EquipObjectModel();
    }

    /// <summary>The scene's camera.</summary>
    public class CameraModel
    {
    }

    public class StepsDataModel
    {
        public List<StepData> listStepData = new List<StepData>();
    }

    public class StepData
    {
        public string title = "";
    }

    /// <summary>The scene's teaching notes.</summary>
    public class TeachInfoModel
    {
    }

    public class EquipmentTemplateModel
    {
        public List<EquipTemplateData> listEquipTemplateData = new List<EquipTemplateData>();
    }

    public class EquipObjectModel
    {
        public List<EquipObjectData> listEquipObjectData = new List<EquipObjectData>();
    }

    /// <summary>An equipment entry of the equipment bar.</summary>
    public class EquipTemplateData
    {
        public int numCount;
        public bool isNotLimit;
        public bool isFixed;
        public EquipData equipData = new EquipData();
    }

    /// <summary>An equipment object placed in the scene.</summary>
    public class EquipObjectData
    {
        public bool isFixed;
        public EquipData equipData = new EquipData();
    }

    public class EquipData
    {
        public string GUID = "";
        public ItemData itemData = new ItemData();
        public TransformInfoData transformInfo = new TransformInfoData();
        public GroupData groupData = new GroupData();
    }

    public class ItemData
    {
        public int labObjType;
        public string classAndABName = "";
        public CommonJsonData commonJsonData = new CommonJsonData();
    }

    /// <summary>An element's own settings, kept as JSON text.</summary>
    public class CommonJsonData
    {
        public string jsonData = "{}";
    }

    public class TransformInfoData
    {
        public float posX, posY, posZ;
        public float rotateX, rotateY, rotateZ, rotateW = 1;
        public float scaleX = 1, scaleY = 1, scaleZ = 1;
    }

    /// <summary>A master object's group: its slaves and what deleting one of them takes along.</summary>
    public class GroupData
    {
        public int groupID;
        public DelStrategy delStrategy = DelStrategy.ALL;
        public List<EquipData> listSlaveItem = new List<EquipData>();
    }

    public enum DelStrategy
    {
        /// <summary>Deleting any member deletes the whole group.</summary>
        ALL,
        /// <summary>Members are deleted one by one.</summary>
        MASTEROBJ,
        /// <summary>Deleting the master deletes its slaves.</summary>
        CHILD,
    }
}
