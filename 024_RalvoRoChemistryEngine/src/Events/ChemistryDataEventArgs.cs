using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Events
{
    /// <summary>
    /// 化学物品状态变化通知数据
    /// </summary>
    public class ArtifactChangeNotifyData
    {
        /// <summary>
        /// 化学物品组件GUID
        /// </summary>
        public string artID;

        /// <summary>
        /// 物品中文名称
        /// </summary>
        public string artCnName;

        /// <summary>
        /// 物品状态变化的描述
        /// </summary>
        public ArtifactChangeData[] changeDescs;

        /// <summary>
        /// 变化的信息
        /// </summary>
        public DataStruct[] changeDatas;

        /// <summary>
        /// ArtifactChangeNotifyData Constructors
        /// </summary>
        /// <param name="artID"></param>
        /// <param name="artCnName"></param>
        /// <param name="changeDescs"></param>
        /// <param name="changeDatas"></param>
        public ArtifactChangeNotifyData(string artID, string artCnName, ArtifactChangeData[] changeDescs, DataStruct[] changeDatas)
        {
            // The arrays are stored by reference, not copied.
            this.artID = artID;
            this.artCnName = artCnName;
            this.changeDescs = changeDescs;
            this.changeDatas = changeDatas;
        }

        /// <summary>
        /// ArtifactChangeNotifyData Constructors
        /// </summary>
        /// <param name="artID"></param>
        /// <param name="artCnName"></param>
        /// <param name="changeDatas"></param>
        public ArtifactChangeNotifyData(string artID, string artCnName, DataStruct[] changeDatas)
        {
            // This overload leaves changeDescs null, so consumers must handle a missing
            // description list.
            this.artID = artID;
            this.artCnName = artCnName;
            this.changeDatas = changeDatas;
        }
    }

    /// <summary>
    /// 化学物品事件通知
    /// </summary>
    public class ArtifactNotifyData
    {
        /// <summary>
        /// 物品组件ID
        /// </summary>
        public string artifactId;

        /// <summary>
        /// 物品中文名称
        /// </summary>
        public string artName;

        /// <summary>
        /// 物品状态变化描述
        /// </summary>
        public ArtifactChangeData changeDesc;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="artifactId"></param>
        /// <param name="artName"></param>
        /// <param name="changeDesc"></param>
        public ArtifactNotifyData(string artifactId, string artName, ArtifactChangeData changeDesc)
        {
            this.artifactId = artifactId;
            this.artName = artName;
            this.changeDesc = changeDesc;
        }

        /// <summary>
        /// constructor, 不需要数据变化
        /// </summary>
        /// <param name="artifactId">物品组件ID</param>
        /// <param name="artName">物品中文名</param>
        /// <param name="notifyType">变化类型</param>
        public ArtifactNotifyData(string artifactId, string artName, ArtifactNotifyType notifyType)
        {
            this.artifactId = artifactId;
            this.artName = artName;
            // Uses empty container IDs because this notification carries no transfer.
            this.changeDesc = new ArtifactChangeData(notifyType, "", "");
        }
    }

    /// <summary>
    /// 化学物品状态变化
    /// </summary>
    public class ArtifactChangeData
    {
        /// <summary>
        /// 通知类型
        /// </summary>
        public ArtifactNotifyType notifyType;

        /// <summary>
        /// 原始容器组件ID
        /// </summary>
        public string fromContainerID;

        /// <summary>
        /// 转移目标容器组件ID
        /// </summary>
        public string toContainerID;

        /// <summary>
        /// 物品减少变化量
        /// </summary>
        public ArtifactAmount changeAmount;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="notifyType"></param>
        /// <param name="fromContainerID"></param>
        /// <param name="toContainerID"></param>
        public ArtifactChangeData(ArtifactNotifyType notifyType, string fromContainerID = "", string toContainerID = "")
        {
            // changeAmount is not set here and stays at its zero default until assigned.
            this.notifyType = notifyType;
            this.fromContainerID = fromContainerID;
            this.toContainerID = toContainerID;
        }
    }

    /// <summary>
    /// 化学物品数量
    /// </summary>
    public struct ArtifactAmount
    {
        /// <summary>
        /// 质量
        /// </summary>
        public double mass;

        /// <summary>
        /// 体积
        /// </summary>
        public double volume;

        /// <summary>
        /// A value type, so every assignment copies mass and volume.
        /// </summary>
        public ArtifactAmount(double mass, double volume)
        {
            this.mass = mass;
            this.volume = volume;
        }
    }

    /// <summary>
    /// 物品系统事件通知数据
    /// </summary>
    public class MatterReactAmountNotifyData
    {
        /// <summary>
        /// 反应式
        /// </summary>
        public string reactFormula;

        /// <summary>
        /// 反应组分数据
        /// </summary>
        public MatterReactAmountData[] reactDatas;
    }

    /// <summary>
    /// 组分反应数据
    /// </summary>
    public class MatterReactAmountData
    {
        /// <summary>
        /// 组分化学式
        /// </summary>
        public string matterFormula;

        /// <summary>
        /// 反应摩尔量
        /// </summary>
        public double reactMole;

        /// <summary>
        /// 反应质量
        /// </summary>
        public double reactMass;

        /// <summary>
        /// 反应体积
        /// </summary>
        public double reactVolume;
    }
}
