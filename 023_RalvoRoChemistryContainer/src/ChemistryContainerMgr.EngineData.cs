/*
 * Turns engine notifications into flat records that the container layer reads. DrugPhenomenon
 * copies a phenomenon's description and derives per-matter strings from it. EngineDrug keeps one
 * artifact's properties in a dictionary keyed by ArtifactProperty names and rewrites it on each
 * UpdateParameters call. EngineOwner keeps a container's properties plus a record of the keys
 * written. EngineDrug.GetParameters hands out its live dictionary, while EngineOwner.GetPara hands
 * out a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryContainer
{
    public class DrugPhenomenon
    {
        public RalvoRo.ChemistryEngine.Data.PhenomenonPosition position { get; private set; }
        public string[] relatedArtifactsID { get; private set; }
        public string[] relatedPhyTypes { get; private set; }
        public RelatedMatter[] relatedMatters { get; private set; }
        public string[] relatedMatterPhyTypes { get; private set; }
        public string relatedFormulas { get; private set; }
        public string phenID { get; private set; }
        public RalvoRo.ChemistryEngine.Data.PhenomenonState phenState { get; private set; }
        public RalvoRo.ChemistryEngine.Data.PhenomenonType phenType { get; private set; }
        public PhenomenonDesc phenDesc { get; private set; }

        public DrugPhenomenon(PhenomenonNotifyData data)
        {
            // A missing id or artifact list is only logged; construction continues and the fields
            // take the null values.
            if (data.phenID == null || data.phDesc.relatedArtifacts == null)
            {
                Logger.ErrorLog("PhenomenonNotifyData phenID or relatedArtifacts is Null {0}", data.phenType.ToString() + data.phenState.ToString());
            }
            phenID = data.phenID;
            phenType = data.phenType;
            phenState = data.phenState;
            phenDesc = data.phDesc;
            SetData();
        }

        private void SetData()
        {
            position = phenDesc.position;
            relatedArtifactsID = phenDesc.relatedArtifacts;
            relatedMatters = phenDesc.relatedMatters;
            // With no related matters the method stops after logging, leaving relatedPhyTypes,
            // relatedMatterPhyTypes and relatedFormulas null.
            if (relatedMatters == null || relatedMatters.Length == 0)
            {
                Logger.ErrorLog("relatedMatters is Null {0}", phenType.ToString() + phenState.ToString());
                return;
            }
            var len = relatedMatters.Length;
            relatedMatterPhyTypes = new string[len];
            relatedPhyTypes = new string[len];
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < len; ++i)
            {
                var phyType = relatedMatters[i].phyType.ToString();
                var formula = relatedMatters[i].formula;
                relatedPhyTypes[i] = phyType;
                sb.Append(formula);
                // Each entry joins the formula and the physical type with no separator. Example:
                // H2O as Liquid and NaCl as Solid give relatedPhyTypes [Liquid, Solid],
                // relatedMatterPhyTypes [H2OLiquid, NaClSolid] and relatedFormulas H2ONaCl.
                relatedMatterPhyTypes[i] = formula + phyType;
            }
            relatedFormulas = sb.ToString();
        }
    }

    public class DrugReacton
    {
        public string Formula { get; private set; }
        public RalvoRo.ChemistryEngine.Events.ReactionState ReacState { get; private set; }

        public DrugReacton(string Formula, RalvoRo.ChemistryEngine.Events.ReactionState ReacState)
        {
            this.Formula = Formula;
            this.ReacState = ReacState;
        }
    }

    class EngineDrug
    {
        public string ArtifactID { get; private set; }
        public List<string> OperateTypes { get; private set; }
        public List<string> MatterNames { get; private set; }
        /// <summary>
        /// Property bag keyed by ArtifactProperty strings. The constructor seeds ArtifactID and
        /// ContainerID, and later updates add or overwrite entries.
        /// </summary>
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>(29);

        internal EngineDrug(string ArtifactID, DataStruct[] datas, ArtifactChangeData[] changeDatas, string ContainerID)
        {
            parameters[ArtifactProperty.ArtifactID] = this.ArtifactID = ArtifactID;
            parameters[ArtifactProperty.ContainerID] = ContainerID;
            MatterNames = new List<string>();
            OperateTypes = new List<string>(8);
            UpdateParameters(datas, changeDatas);
            // This is set after the update, so an IsOnFire value that arrives in datas is
            // overwritten with false at construction.
            parameters[ArtifactProperty.IsOnFire] = false;
        }

        private void UpdateDatas(DataStruct[] datas)
        {
            if (datas == null || datas.Length == 0)
            {
                return;
            }
            bool updatePhyType = false;
            foreach (var data in datas)
            {
                // PhyType arrives as an engine enum value and is stored as its name, which is the
                // form the Gas, Liquid and Solution comparisons expect.
                if (data.PropName.Equals(ArtifactProperty.PhyType))
                {
                    parameters[ArtifactProperty.PhyType] = Enum.GetName(typeof(RalvoRo.ChemistryEngine.Data.PhysicalType), data.NewValue);
                    updatePhyType = true;
                }
                else if (data.PropName == ArtifactProperty.CnName)
                {
                    parameters[ArtifactProperty.CnName] = data.NewValue.ToString();
                }
                else
                {
                    if (data.PropName == ArtifactProperty.MatterInfos)
                    {
                        UpdateMatterInfos(data.NewValue);
                    }
                    // Any other property is stored as received; MatterInfos is stored too, after
                    // its names are copied into MatterNames.
                    parameters[data.PropName] = data.NewValue;
                }
            }
            // The shape and type remapping runs once after the loop, so it uses the last PhyType
            // in this batch.
            if (updatePhyType)
            {
                UpdatePhyType(parameters[ArtifactProperty.PhyType].ToString());
            }
        }

        private void UpdateLinkContainerID(string containerID)
        {
            parameters[ArtifactProperty.LinkContainerID] = containerID;
        }

        private void UpdateChangeAmount(double mass, double volume)
        {
            parameters[ArtifactProperty.ChangeVolume] = volume;
            parameters[ArtifactProperty.ChangeMass] = mass;
        }
        /// <summary>
        /// 更新容器内物料参数
        /// </summary>
        /// <param name="datas">物料属性</param>
        /// <param name="types">操作属性</param>
        internal void UpdateParameters(DataStruct[] datas, ArtifactChangeData[] types)
        {
            if (parameters == null)
            {
                return;
            }
            UpdateDatas(datas);
            UpdateOperateTypes(types);
        }

        private void UpdatePhyType(string phyType)
        {
            // Gas gets shape Smog, Liquid gets None, and Solution is stored as Liquid with shape
            // None; any other type leaves ShapeType as it was.
            if (ArtifactProperty.Gas.Equals(phyType))
            {
                parameters[ArtifactProperty.ShapeType] = ArtifactProperty.Smog;
            }
            else if (ArtifactProperty.Liquid.Equals(phyType))
            {
                parameters[ArtifactProperty.ShapeType] = ArtifactProperty.None;
            }
            else if (ArtifactProperty.Solution.Equals(phyType))//溶液按液体处理
            {
                parameters[ArtifactProperty.ShapeType] = ArtifactProperty.None;
                parameters[ArtifactProperty.PhyType] = ArtifactProperty.Liquid;
            }
        }

        private void UpdateOperateTypes(ArtifactChangeData[] types)
        {
            // types must not be null. The list is cleared and refilled in place, and that same
            // instance is stored under OperateTypes, so a reference taken earlier sees the next
            // update.
            OperateTypes.Clear();
            foreach (var type in types)
            {
                var operateType = type.notifyType.ToString();
                if (!OperateTypes.Contains(operateType))
                {
                    OperateTypes.Add(operateType);
                }
                // One event may carry several operations; the link container and change amount
                // come from the last matching entry.
                if (operateType.Equals(ArtifactProperty.TransOut))
                {
                    UpdateLinkContainerID(type.toContainerID);
                }
                if (operateType.Equals(ArtifactProperty.TransIn))
                {
                    //还未放进容器中
                    UpdateLinkContainerID(type.fromContainerID);
                    //存储当前数据供之后使用
                    UpdateChangeAmount(type.changeAmount.mass, type.changeAmount.volume);
                }
                if (operateType.Equals(ArtifactProperty.TakeOut))
                {
                    // TakeOut needs ContainerID, Mass and Volume already in the bag, with Mass and
                    // Volume as double values. UpdateDatas runs before this method, so values from
                    // the same update are used.
                    UpdateLinkContainerID(parameters[ArtifactProperty.ContainerID].ToString());
                    //存储当前数据供之后使用
                    UpdateChangeAmount((double)parameters[ArtifactProperty.Mass], (double)parameters[ArtifactProperty.Volume]);
                }
            }
            parameters[ArtifactProperty.OperateTypes] = OperateTypes;
            // The raw change array is stored as well, so readers can see every entry and not just
            // the distinct type names.
            parameters[ArtifactProperty.ArtOperateTypeData] = types;
        }

        private void UpdateMatterInfos(object matterInfos)
        {
            // A null value, a value that is not a List<ChemMatterInfo>, or an empty list all leave
            // an empty name list.
            if (matterInfos == null)
            {
                MatterNames.Clear();
                parameters[ArtifactProperty.MatNames] = MatterNames;
                return;
            }
            var matters = matterInfos as List<ChemMatterInfo>;
            if (matters == null)
            {
                MatterNames.Clear();
                parameters[ArtifactProperty.MatNames] = MatterNames;
                return;
            }
            var count = matters.Count;
            if (0 >= count)
            {
                MatterNames.Clear();
                parameters[ArtifactProperty.MatNames] = MatterNames;
                return;
            }
            var len = MatterNames.Count;
            // The existing list is overwritten slot by slot, then grown or trimmed to the new
            // count, and null entries become empty strings. Example: old [A, B, C] with new
            // matters [D, E] writes D and E, then removes C.
            if (len < count)
            {
                for (int i = 0; i < len; ++i)
                {
                    MatterNames[i] = matters[i]?.matName ?? string.Empty;
                }
                for (int i = len; i < count; ++i)
                {
                    MatterNames.Add(matters[i]?.matName ?? string.Empty);
                }
            }
            else if (len == count)
            {
                for (int i = count - 1; i >= 0; --i)
                {
                    MatterNames[i] = matters[i]?.matName ?? string.Empty;
                }
            }
            else
            {
                for (int i = 0; i < count; ++i)
                {
                    MatterNames[i] = matters[i]?.matName ?? string.Empty;
                }
                for (int i = len - 1; i >= count; --i)
                {
                    MatterNames.RemoveAt(i);
                }
            }
            // Duplicates are then dropped, keeping first-seen order, into a new list: [Na, Cl, Na]
            // becomes [Na, Cl].
            MatterNames = MatterNames.Distinct().ToList();
            parameters[ArtifactProperty.MatNames] = MatterNames;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. Later updates show through it, and changes made
        /// by the caller land in this artifact.
        /// </summary>
        public Dictionary<string, object> GetParameters()
        {
            return parameters;
        }
    }

    class EngineOwner
    {
        public string ContainerID { get; private set; }
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>(13);
        /// <summary>
        /// Records every key written through SetPara, including the writes made by the constructor;
        /// nothing here clears it.
        /// </summary>
        public Dictionary<string, object> change = new Dictionary<string, object>();

        internal EngineOwner(ContainerComponent container)
        {
            ContainerID = container.ComponentID;
            SetPara(ArtifactProperty.ContainerID, container.ComponentID);
            SetPara(ArtifactProperty.ArtifactCount, container.ArtifactCount);
            SetPara(ArtifactProperty.IsElectric, container.IsElectric);
            SetPara(ArtifactProperty.IsOnFire, container.IsOnFire);
            SetPara(ArtifactProperty.IsShock, container.IsShock);
            SetPara(ArtifactProperty.IsStir, container.IsStir);
            SetPara(ArtifactProperty.LightPower, container.LightPower);
            SetPara(ArtifactProperty.Pressure, container.Pressure);
            SetPara(ArtifactProperty.PureHeatAmount, container.PureHeatAmount);
            SetPara(ArtifactProperty.SpecHeatCoefficient, container.SpecHeatCoefficient);
            SetPara(ArtifactProperty.SpeedRate, container.SpeedRate);
            SetPara(ArtifactProperty.Temperature, container.Temperature);
            SetPara(ArtifactProperty.IsBeamLight, container.IsBeamLight);
        }

        public void SetPara(string key, object value)
        {
            // Null or empty keys and null values are ignored, so passing null cannot remove or
            // blank an existing entry.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            if (value == null)
            {
                return;
            }
            parameters[key] = value;
            change[key] = value;
        }

        /// <summary>
        /// The copy is shallow: the dictionary is new, but any reference values inside it are
        /// shared.
        /// </summary>
        public Dictionary<string, object> GetPara()
        {
            //为了防止多线程中参数改动后 Engine 获取时不准确，需要先将容器参数进行复制
            return new Dictionary<string, object>(parameters);
        }
    }

    /// <summary>
    /// 供外部发送物料用的数据结构
    /// </summary>
    public class TransferDrug
    {
        /// <summary>
        /// No value is validated here; every property can be set freely.
        /// </summary>
        public string TransferType { get; set; }
        public string PhyType { get; set; }
        public double Volume { get; set; }
        public bool IsFlammable { get; set; }
        public string LinkContainerID { get; set; }
    }
}
