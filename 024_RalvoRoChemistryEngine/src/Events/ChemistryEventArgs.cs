using System;
using LitJson;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Events
{
    /// <summary>
    /// 物品系统变化
    /// </summary>
    public class ChemistryArtifactChangeEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 容器ID
        /// </summary>
        public string containerID;

        /// <summary>
        /// 通知数据
        /// </summary>
        public ArtifactChangeNotifyData[] artNotifyDatas;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="containerID"></param>
        /// <param name="artNotifyDatas"></param>
        public ChemistryArtifactChangeEventArgs(string containerID, ArtifactChangeNotifyData[] artNotifyDatas)
        {
            // The array is kept by reference, so later changes to it are visible to handlers.
            this.containerID = containerID;
            this.artNotifyDatas = artNotifyDatas;
        }
    }

    /// <summary>
    /// 化学物品事件
    /// </summary>
    public class ChemistryArtifactValueEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 物品组件Id
        /// </summary>
        public string componentId;

        /// <summary>
        /// data
        /// </summary>
        public ArtifactValueNotifyData[] notifyDatas;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="notifyDatas"></param>
        public ChemistryArtifactValueEventArgs(string componentId, ArtifactValueNotifyData[] notifyDatas)
        {
            // componentId identifies the event source. Each entry carries its own componentId as
            // well.
            this.componentId = componentId;
            this.notifyDatas = notifyDatas;
        }
    }

    /// <summary>
    /// 物品属性通知数据
    /// </summary>
    public class ArtifactValueNotifyData
    {
        /// <summary>
        /// 物品化学组件ID
        /// </summary>
        public string componentId;

        /// <summary>
        /// 物品中文名称
        /// </summary>
        public string artName;

        /// <summary>
        /// 发生改变的属性
        /// </summary>
        public DataStruct[] changedDatas;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="artName"></param>
        /// <param name="changedDatas"></param>
        public ArtifactValueNotifyData(string componentId, string artName, DataStruct[] changedDatas)
        {
            this.componentId = componentId;
            this.artName = artName;
            this.changedDatas = changedDatas;
        }
    }

    /// <summary>
    /// 化学反应现象数据
    /// </summary>
    [System.Serializable]
    public class PhenomenonNotifyData
    {
        /// <summary>
        /// 现象Id
        /// </summary>
        public string phenID;

        /// <summary>
        /// 现象类型
        /// </summary>
        public PhenomenonType phenType;

        /// <summary>
        /// 现象状态
        /// </summary>
        public PhenomenonState phenState;

        /// <summary>
        /// 现象描述
        /// </summary>
        public PhenomenonDesc phDesc;

        /// <summary>
        /// Serializes through LitJson, so every public field, including a subclassed phDesc, must
        /// be mappable by JsonMapper.
        /// </summary>
        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }
    }

    /// <summary>
    /// 现象描述
    /// </summary>
    [System.Serializable]
    public class PhenomenonDesc
    {
        /// <summary>
        /// 现象发生位置
        /// </summary>
        public PhenomenonPosition position;

        /// <summary>
        /// 相关物品ID
        /// </summary>
        public string[] relatedArtifacts;

        /// <summary>
        /// 相关物质
        /// </summary>
        public RelatedMatter[] relatedMatters;
    }

    /// <summary>
    /// 相关物质
    /// </summary>
    [System.Serializable]
    public class RelatedMatter
    {
        /// <summary>
        /// 化学式
        /// </summary>
        public string formula;

        /// <summary>
        /// 具体类型
        /// </summary>
        public PhysicalType phyType;
    }

    /// <summary>
    /// 组分描述
    /// </summary>
    [System.Serializable]
    public class LayerMatter
    {
        /// <summary>
        /// 物质ID
        /// </summary>
        public string artifactId;

        /// <summary>
        /// 物质名称
        /// </summary>
        public string artifactName;
    }

    /// <summary>
    /// 气体产生
    /// </summary>
    [System.Serializable]
    public class GasData : PhenomenonDesc
    {
        /// <summary>
        /// 产气量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 气泡产生
    /// </summary>
    [System.Serializable]
    public class BubbleData : PhenomenonDesc
    {
        /// <summary>
        /// 产泡量
        /// </summary>
        public PhenomenonAmount amount;

        /// <summary>
        /// 泡大小
        /// </summary>
        public PhenomenonSize size;
    }

    /// <summary>
    /// 产生浑浊颜色
    /// </summary>
    [System.Serializable]
    public class MuddyData : PhenomenonDesc
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public string color;
    }

    /// <summary>
    /// 沉淀产生
    /// </summary>
    [System.Serializable]
    public class PrecipitateData : PhenomenonDesc
    {
        /// <summary>
        /// 沉淀颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 沉淀形状
        /// </summary>
        public ShapeType shape;
    }

    /// <summary>
    /// 变色现象
    /// </summary>
    [System.Serializable]
    public class DiscolourData : PhenomenonDesc
    {
        /// <summary>
        /// 变化后的颜色
        /// </summary>
        public string color;
    }

    /// <summary>
    /// 火焰现象
    /// </summary>
    [System.Serializable]
    public class FlameData : PhenomenonDesc
    {
        /// <summary>
        /// 火焰颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 火焰大小
        /// </summary>
        public PhenomenonSize size;
    }

    /// <summary>
    /// 火星现象
    /// </summary>
    [System.Serializable]
    public class SparkData : PhenomenonDesc
    {
        /// <summary>
        /// 大小
        /// </summary>
        public PhenomenonSize size;

        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;

        /// <summary>
        /// 颜色
        /// </summary>
        public string color;
    }

    /// <summary>
    /// 发光数据
    /// </summary>
    [System.Serializable]
    public class LightData : PhenomenonDesc
    {
        /// <summary>
        /// 光颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 光强度
        /// </summary>
        public PhenomenonStrength strength;
    }

    /// <summary>
    /// 烟雾
    /// </summary>
    [System.Serializable]
    public class SmokeData : PhenomenonDesc
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 雾
    /// </summary>
    [System.Serializable]
    public class FogData : PhenomenonDesc
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 吸热放热现象
    /// </summary>
    [System.Serializable]
    public class EndothermicData : PhenomenonDesc
    {
        /// <summary>
        /// 吸热量
        /// </summary>
        public HeatAmount heatQuantity;
    }

    /// <summary>
    /// 放热
    /// </summary>
    [System.Serializable]
    public class ExothermicData : PhenomenonDesc
    {
        /// <summary>
        /// 放热量
        /// </summary>
        public HeatAmount heatQuantity;
    }

    /// <summary>
    /// 声音
    /// </summary>
    [System.Serializable]
    public class VoiceData : PhenomenonDesc
    {
        /// <summary>
        /// 声音
        /// </summary>
        public VoiceType voice;

        /// <summary>
        /// 大小
        /// </summary>
        public PhenomenonSize size;
    }

    /// <summary>
    /// 熔化
    /// </summary>
    [System.Serializable]
    public class MeltData : PhenomenonDesc
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public string color;

        /// <summary>
        /// 形状
        /// </summary>
        public ShapeType shape;

        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 沸腾
    /// </summary>
    [System.Serializable]
    public class BoilingData : PhenomenonDesc
    {
        /// <summary>
        /// 强度
        /// </summary>
        public PhenomenonStrength strength;
    }

    /// <summary>
    /// 结晶
    /// </summary>
    [System.Serializable]
    public class CrystallizationData : PhenomenonDesc
    {
        /// <summary>
        /// 形状
        /// </summary>
        public ShapeType shape;

        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 析出
    /// </summary>
    [System.Serializable]
    public class SeparateOutData : PhenomenonDesc
    {
        /// <summary>
        /// 形状
        /// </summary>
        public ShapeType shape;

        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 溶解
    /// </summary>
    [System.Serializable]
    public class DissolveData : PhenomenonDesc
    {
        /// <summary>
        /// 量
        /// </summary>
        public PhenomenonAmount amount;
    }

    /// <summary>
    /// 运动
    /// </summary>
    [System.Serializable]
    public class MoveData : PhenomenonDesc
    {
        /// <summary>
        /// 类型
        /// </summary>
        public MoveType moveType;

        /// <summary>
        /// 大小
        /// </summary>
        public PhenomenonSize size;
    }

    /// <summary>
    /// 分层
    /// </summary>
    [System.Serializable]
    public class LayerData : PhenomenonDesc
    {
        /// <summary>
        /// 分层组分
        /// </summary>
        public LayerMatter[] layerMatters;
    }

    /// <summary>
    /// 反应数据
    /// </summary>
    public class ReactionNotifyData
    {
        /// <summary>
        /// 反应式
        /// </summary>
        public string formula;

        /// <summary>
        /// 状态
        /// </summary>
        public ReactionState state;
    }

    /// <summary>
    /// 异常数据
    /// </summary>
    public class ChemistryExceptionEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 异常消息
        /// </summary>
        public string message;
    }

    /// <summary>
    /// 化学组件参与反应信息
    /// </summary>
    public class ChemistryMatterReactAmountEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 容器组件Id
        /// </summary>
        public string containerID;

        /// <summary>
        /// 反应组分信息
        /// </summary>
        public MatterReactAmountNotifyData[] notifyData;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="containerID"></param>
        /// <param name="notifyData"></param>
        public ChemistryMatterReactAmountEventArgs(string containerID, MatterReactAmountNotifyData[] notifyData)
        {
            // One notification is made per reaction formula, grouped under a single container.
            this.containerID = containerID;
            this.notifyData = notifyData;
        }
    }

    /// <summary>
    /// Internal counterpart of ChemistryArtifactChangeEventArgs. It has no container ID, which is
    /// added when it becomes public.
    /// </summary>
    internal class ArtifactChangeEventArgs : BaseEventArgs
    {
        public ArtifactChangeNotifyData[] artNotifyDatas;

        public ArtifactChangeEventArgs(ArtifactChangeNotifyData[] artNotifyDatas)
        {
            this.artNotifyDatas = artNotifyDatas;
        }
    }

    /// <summary>
    /// Internal form of ChemistryArtifactValueEventArgs, without the source component ID.
    /// </summary>
    internal class ArtifactValueEventArgs : BaseEventArgs
    {
        public ArtifactValueNotifyData[] notifyDatas;

        public ArtifactValueEventArgs(ArtifactValueNotifyData[] notifyDatas)
        {
            this.notifyDatas = notifyDatas;
        }
    }

    /// <summary>
    /// Carries a newly created engine artifact, with no component or ID yet.
    /// </summary>
    internal class NewArtifactEventArgs : BaseEventArgs
    {
        public RalvoRo.ChemistryEngine.Artifact.BaseArtifact artifact;
    }

    /// <summary>
    /// 基础的事件参数
    /// </summary>
    public class BaseEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Holds one notification. The public ChemistryMatterReactAmountEventArgs holds an array of
    /// them.
    /// </summary>
    internal class MatterReactAmountEventArgs : BaseEventArgs
    {
        public MatterReactAmountNotifyData notifyData;

        public MatterReactAmountEventArgs(MatterReactAmountNotifyData notifyData)
        {
            this.notifyData = notifyData;
        }
    }

    /// <summary>
    /// Pairs the engine artifact with its notify data, so the receiver does not need to look up the
    /// component.
    /// </summary>
    internal class ArtifactEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 化学物品
        /// </summary>
        public RalvoRo.ChemistryEngine.Artifact.BaseArtifact engineArtifact;

        /// <summary>
        /// 物品相关信息
        /// </summary>
        public ArtifactNotifyData artifactData;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="artifact"></param>
        /// <param name="artData"></param>
        public ArtifactEventArgs(RalvoRo.ChemistryEngine.Artifact.BaseArtifact artifact, ArtifactNotifyData artData)
        {
            this.engineArtifact = artifact;
            this.artifactData = artData;
        }
    }

    /// <summary>
    /// 物品系统事件参数
    /// </summary>
    public class ChemistryArtifactEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 物品组件ID
        /// </summary>
        public string componentId;

        /// <summary>
        /// 物品系统详细数据
        /// </summary>
        public ArtifactNotifyData[] artifactData;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="artifactData"></param>
        public ChemistryArtifactEventArgs(string componentId, ArtifactNotifyData[] artifactData)
        {
            // The public form exposes only IDs and data, never engine objects.
            this.componentId = componentId;
            this.artifactData = artifactData;
        }
    }

    /// <summary>
    /// 化学反应现象数据
    /// </summary>
    public class ChemistryPhenomenonEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 组件ID
        /// </summary>
        public string componentId;

        /// <summary>
        /// 化学反应现象数据
        /// </summary>
        public PhenomenonNotifyData[] phData;

        /// <summary>
        /// 初始化
        /// create a new instance
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="phData"></param>
        public ChemistryPhenomenonEventArgs(string componentId, PhenomenonNotifyData[] phData)
        {
            // phData may mix PhenomenonDesc subclasses, so consumers select by phenType.
            this.componentId = componentId;
            this.phData = phData;
        }
    }

    /// <summary>
    /// 化学反应参数
    /// </summary>
    public class ChemistryReactionEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 组件ID
        /// </summary>
        public string componentId;

        /// <summary>
        /// 化学反应数据
        /// </summary>
        public ReactionNotifyData[] reactionData;

        /// <summary>
        /// 创建新的实例
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="reactionData"></param>
        public ChemistryReactionEventArgs(string componentId, ReactionNotifyData[] reactionData)
        {
            // Each entry pairs a reaction formula with its state.
            this.componentId = componentId;
            this.reactionData = reactionData;
        }
    }

    /// <summary>
    /// 值类型化学事件，例如Mole等类型发生变化
    /// </summary>
    public class ChemistryValueChangeEventArgs : BaseEventArgs
    {
        /// <summary>
        /// 组件ID
        /// </summary>
        public string componentId;

        /// <summary>
        /// 变化的属性集合
        /// </summary>
        public DataStruct[] changedDatas;

        /// <summary>
        /// 创建新的实例
        /// </summary>
        /// <param name="componentId"></param>
        /// <param name="changedDatas"></param>
        public ChemistryValueChangeEventArgs(string componentId, DataStruct[] changedDatas)
        {
            // changedDatas lists only the values that changed.
            this.componentId = componentId;
            this.changedDatas = changedDatas;
        }
    }
}
