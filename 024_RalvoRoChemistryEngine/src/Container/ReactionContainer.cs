/*
 * Holds a reaction container's state and passes work between callers, the container's artifacts
 * and a reactor built from processing components. Artifacts are kept in two places: artifactDict,
 * keyed by Guid, and artifactList, which keeps insertion order. AddArtifactIntoDict and
 * RemoveArtifactFromDict keep the two in step and attach or detach OnArtifactChanged. Add, take,
 * transfer, filter and mix operations check their input, change those collections and record
 * change descriptions through NotifyArtifactEvent. Reactor callbacks fill per-formula and
 * per-artifact buffers, which UnifyNotifyProcessor's events later flush to subscribers as arrays.
 * OnCreate must run first: it sets the Guid and builds the reactor that the reaction, speed and
 * mask members use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Core;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryEngine.Container
{
    /// <summary>
    /// 反应容器的实现
    /// 通常各个环境产生的反应容器都基于此类
    /// </summary>
    internal partial class ReactionContainer : IContainer, IContainerEnvironment, IContainerCollector
    {
        #region 环境参数
        /// <summary>
        /// Number of decimal places that GetValueChangeData rounds temperature, pressure and light
        /// power to before comparing them with their last reported values.
        /// </summary>
        private const int CHECKDIGIT = 8;                                   //环境参数变化比较的小数位数

        private double temperature = Constants.TEMPERATURE_NORMAL;          //当前容器温度
        private double pressure = Constants.NORMAL_PRESSURE;                //当前容器的环境压强
        private double lightPower = Constants.NORMAL_LIGHT_POWER;           //当前容器的光照度流明，默认为办公照明300lm

        /// <summary>
        /// Returns the container itself as its IContainerEnvironment. Collector does the same for
        /// IContainerCollector, and OnCreate gives this same object to ContainerProcessor in both
        /// roles.
        /// </summary>
        public IContainerEnvironment Environment => (this);

        //状态参数集
        private double temperatureRecord;
        /// <summary>
        /// These records, with temperatureRecord above, hold the values GetValueChangeData last
        /// reported. They start at 0, so the first call reports any nonzero reading as a change.
        /// </summary>
        private double pressureRecord;
        private double lightPowerRecord;

        public double Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                // Readings below TEMPERATURE_ABSOLUTE_ZERO are raised to it, so the stored
                // temperature never goes under that constant.
                value = Math.Max(Constants.TEMPERATURE_ABSOLUTE_ZERO, value);
                if (temperature != value)
                {
                    temperature = value;
                }
            }
        }

        public double Pressure
        {
            get
            {
                return pressure;
            }
            set
            {
                // A negative pressure is stored as 0.
                value = Math.Max(0, value);
                if (pressure != value)
                {
                    pressure = value;
                }
            }
        }

        public double LightPower
        {
            get
            {
                return lightPower;
            }
            set
            {
                // A negative light power is stored as 0. Unlike Temperature and Pressure, the
                // value is written even when it is unchanged, which has the same effect.
                value = Math.Max(0, value);
                lightPower = value;
            }
        }

        //控制类参数，值为1时表示开启
        private int isElectric;
        /// <summary>
        /// These int fields have three states: 0 before the property is ever set, 1 after it is set
        /// to true, and -1 after it is set to false. The getters only test for 1, so 0 and -1 both
        /// read as false.
        /// </summary>
        private int isOnFire;
        private int isShock;
        private int isStir;
        private int isBeamLight;

        public bool IsElectric
        {
            get
            {
                return isElectric == 1;
            }
            set
            {
                isElectric = value ? 1 : -1;
            }
        }

        public bool IsOnFire
        {
            get
            {
                return isOnFire == 1;
            }
            set
            {
                isOnFire = value ? 1 : -1;
            }
        }

        public bool IsShock
        {
            get
            {
                return isShock == 1;
            }
            set
            {
                isShock = value ? 1 : -1;
            }
        }

        public bool IsStir
        {
            get
            {
                return isStir == 1;
            }
            set
            {
                isStir = value ? 1 : -1;
            }
        }

        public bool IsBeamLight
        {
            get
            {
                return isBeamLight == 1;
            }
            set
            {
                isBeamLight = value ? 1 : -1;
            }
        }

        private double pureHeatAmount;
        /// <summary>
        /// Net heat in joules passed in through either TransferHeat overload. Positive amounts add
        /// to it and negative amounts subtract.
        /// </summary>
        public double PureHeatAmount { get => pureHeatAmount; }

        /// <summary>
        /// The two-argument TransferHeat sets these, and ResetHeatFlag resets only HeatFlag, so
        /// both limits keep their last values after a reset.
        /// </summary>
        public TransferHeatFlag HeatFlag { get; private set; }
        public double MaxTempLimit { get; private set; }
        public double MinTempLimit { get; private set; }

        #endregion

        #region 外部连接

        /// <summary>
        /// Stored as given, with no checks; null is accepted.
        /// </summary>
        private IContainer connectContainer;
        public IContainer ConnectContainer
        {
            get { return connectContainer; }
            set { connectContainer = value; }
        }

        #endregion

        #region 热量相关

        /// <summary>
        /// 按吸放热量传送热量
        /// </summary>
        /// <param name="heatAmount">焦耳</param>
        public void TransferHeat(double heatAmount)
        {
            // Adds to the total without touching HeatFlag or the limits, so a flag set by an
            // earlier limited transfer stays in effect.
            pureHeatAmount += heatAmount;
        }

        /// <summary>
        /// 按温度上限或下限传送热量
        /// </summary>
        /// <param name="heatAmount"></param>
        /// <param name="tempLimit"></param>
        public void TransferHeat(double heatAmount, double tempLimit)
        {
            pureHeatAmount += heatAmount;
            // The sign of heatAmount picks the mode. A positive amount records tempLimit as the
            // ceiling and flags heating; zero or a negative amount records it as the floor and
            // flags cooling. For example, TransferHeat(-500, 10) adds -500 J and sets MinTempLimit
            // to 10, unless 10 is below TEMPERATURE_ABSOLUTE_ZERO.
            if (heatAmount > 0)
            {
                MaxTempLimit = tempLimit;
                HeatFlag = TransferHeatFlag.TransferForHeat;
            }
            else
            {
                // Only the floor is clamped at absolute zero; a ceiling is stored exactly as
                // given.
                MinTempLimit = Math.Max(tempLimit, Constants.TEMPERATURE_ABSOLUTE_ZERO);
                HeatFlag = TransferHeatFlag.TransferForCool;
            }
        }

        public void ResetHeatFlag()
        {
            // Clears only the mode; PureHeatAmount and both limits stay as they were.
            HeatFlag = TransferHeatFlag.None;
        }

        /// <summary>
        /// 获取环境相关属性的值，如果自上一次获取后没有
        /// 发生过变化，那么直接返回null
        /// </summary>
        /// <returns>属性对应值集合</returns>
        public DataStruct[] GetValueChangeData()
        {
            // Each property is compared with its own record, and the record is updated only when a
            // change is reported. So the comparison is against the last reported value, not the
            // previous call's value, and small steps below the rounding precision build up until
            // the rounded values differ.
            List<DataStruct> data = new List<DataStruct>();
            AddChangeData(data, "Temperature", ref this.temperatureRecord,
                Temperature, CHECKDIGIT);
            AddChangeData(data, "Pressure", ref this.pressureRecord,
                Pressure, CHECKDIGIT);
            AddChangeData(data, "LightPower", ref this.lightPowerRecord,
                LightPower, CHECKDIGIT);
            // The artifact count uses the exact generic comparison with no rounding. Its record
            // starts at 0, so an empty container reports no count change on its first call.
            AddChangeData(data, "ArtifactCount", ref this.artifactCountRecord,
                this.AllArtifacts.Count);
            // When nothing changed, null is returned instead of an empty array, so callers must
            // check for null.
            if (data.Count > 0)
            {
                return data.ToArray();
            }
            return null;
        }

        private void AddChangeData<T>(List<DataStruct> dataList, string propName,
            ref T oldValue, T newValue)
        {
            // Compares with Equals on the new value. When they differ, the DataStruct carries the
            // old value first and the new one second, and then the ref record is overwritten.
            if (!newValue.Equals(oldValue))
            {
                dataList.Add(new DataStruct(propName, oldValue, newValue));
                oldValue = newValue;
            }
        }

        private void AddChangeData(List<DataStruct> dataList, string propName,
            ref double oldValue, double newValue, int digit)
        {
            // Both sides are rounded to digit places first. With digit 8, 298.150000001 and 298.15
            // both round to 298.15, so nothing is added; 298.1500001 rounds to a different value
            // and is reported with the unrounded values.
            if (Math.Round(newValue, digit) != Math.Round(oldValue, digit))
            {
                dataList.Add(new DataStruct(propName, oldValue, newValue));
                oldValue = newValue;
            }
        }
        #endregion

        #region 物料仓记录
        /// <summary>
        /// Artifact count that GetValueChangeData last reported.
        /// </summary>
        private int artifactCountRecord;
        /// <summary>
        /// Both lists are returned by reference, so callers see, and can change, the live
        /// collections. AllArtifactInfos returns whichever list UpdateArtifactInfos assigned last.
        /// </summary>
        public List<BaseArtifact> AllArtifacts => artifactList;
        public List<ChemArtifactInfo> AllArtifactInfos => artifactInfos;

        public IContainerCollector Collector => (this);

        /// <summary>
        /// Cached values that UpdateSpecHeat recomputes, with the mass refreshed through
        /// UpdateTotalMass. AddArtifactIntoDict and RemoveArtifactFromDict do not refresh them.
        /// </summary>
        private double artifactTotalMass;
        private double specHeatCoefficient;
        public double ArtifactTotalMass => this.artifactTotalMass;
        public double SpecHeatCoefficient => this.specHeatCoefficient;

        #endregion

        #region 受理检测
        private const double MAX_AMOUNT_MASS = 2000d;   //最大药品用量（固体、液体）
        private const double MAX_AMOUNT_VOLUME_GAS = 1e+06; //最大药品用量（气体）
        private const double MAX_AMOUNT_VOLUME_OTHER = 2000d; //最大药品用量（粉尘、烟雾）

        /// <summary>
        /// 检测用药量是否合法
        /// 这里是检测入参的合法性
        /// 后面是会对具体反应物进行合法性检验的
        /// </summary>
        /// <param name="drugId"></param>
        /// <param name="amount"></param>
        /// <param name="unitType"></param>
        /// <returns></returns>
        public static bool CheckAmount(int drugId, double amount, ArtifactUnitType unitType)
        {
            // Checks run cheapest first: the id's sign, then the amount, then the unit, and only
            // then the drug table lookup. Only g and ml pass the unit check, and an unknown drug
            // id fails.
            if (drugId < 0)
            {
                return false;
            }
            if (amount <= 0 || double.IsInfinity(amount) || double.IsNaN(amount))
            {
                return false;
            }
            if (ArtifactUnitType.g != unitType && ArtifactUnitType.ml != unitType)
            {
                return false;
            }
            ChemDrugData drug = ChemDataInstance.Instance.DrugInstance.Get(drugId);
            if (drug == null)
            {
                return false;
            }
            // A drug whose substances are given by volume molarity must be a solution dosed in ml.
            // It must also list at least two substances, exactly one of them at percent 0. For
            // example, percents {0, 0.5} pass, {0, 0} fail at the second zero, and {0.3, 0.7} fail
            // because none is 0.
            if (drug.Substances.subsType == SubstancesType.VolumeMolarity)
            {
                if (drug.ArtType != ArtifactType.Solution || unitType != ArtifactUnitType.ml)
                {
                    return false;
                }
                if (drug.Substances.substances.Length < 2)
                {
                    return false;
                }
                DrugSubstance zeroPercent = null;
                foreach (DrugSubstance sub in drug.Substances.substances)
                {
                    if (sub.percent == 0)
                    {
                        if (zeroPercent == null)
                        {
                            zeroPercent = sub;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                if (zeroPercent == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same amount and unit rules as the drug overload; nothing about the
        /// artifact's contents is checked beyond it being non-null.
        /// </summary>
        public static bool CheckAmount(BaseArtifact artifact, double amount, ArtifactUnitType unitType)
        {
            if (artifact == null)
            {
                return false;
            }
            if (amount <= 0 || double.IsInfinity(amount) || double.IsNaN(amount))
            {
                return false;
            }
            if (ArtifactUnitType.g != unitType && ArtifactUnitType.ml != unitType)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region 通用接口
        public bool RegisterAffair(Action affair)
        {
            // A null affair is refused here; otherwise the result is whatever
            // ContainerProcessor.RegisterAffair returns, which needs OnCreate to have run.
            if (affair == null)
            {
                return false;
            }
            return containerProcessor.RegisterAffair(affair);
        }

        public ReturnCode AddDrug(int drugId, double amount, ArtifactUnitType unitType = ArtifactUnitType.g)
        {
            // CheckAmount already rejects unknown ids, so the null check that follows guards the
            // same case again. The artifact built by Utils.CreateArtifactFromDrug then takes the
            // same path as any other added artifact.
            if (!CheckAmount(drugId, amount, unitType))
            {
                return ReturnCode.Fail;
            }

            ChemDrugData drugData = ChemDataInstance.Instance.DrugInstance.Get(drugId);
            if (drugData == null)
            {
                return ReturnCode.Fail;
            }
            BaseArtifact artifact = Utils.CreateArtifactFromDrug(drugId,
                amount, unitType);
            return AddArtifact(artifact);
        }

        public ReturnCode AddArtifact(BaseArtifact artifact)
        {
            if (artifact == null)
            {
                return ReturnCode.Fail;
            }
            // The artifact's Volume is checked whatever unit it was created in, so an artifact
            // with zero, negative, infinite or NaN volume is refused.
            if (!CheckAmount(artifact, artifact.Volume, ArtifactUnitType.ml))
            {
                return ReturnCode.Fail;
            }
            if (artifactDict.ContainsKey(artifact.Guid))
            {
                return ReturnCode.Fail;
            }
            // The Add event is raised before the artifact enters the dictionary. OnArtifactEvent
            // handlers therefore run while the container does not yet hold it and before
            // OnArtifactChanged is attached to its events.
            NotifyArtifactEvent(artifact, new ArtifactChangeData(
                ArtifactNotifyType.Add, "", ""));
            if (!AddArtifactIntoDict(artifact))
            {
                return ReturnCode.Fail;
            }
            return ReturnCode.Success;
        }

        public ReturnCode RemoveArtifact(string artifactGuid)
        {
            // Removes the artifact and detaches OnArtifactChanged without raising any artifact
            // event and without calling OnDestroy, unlike ClearArtifact.
            if (string.IsNullOrEmpty(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            if (!artifactDict.ContainsKey(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            if (!RemoveArtifactFromDict(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            return ReturnCode.Success;
        }

        /// <summary>
        /// 过滤容器内的固体物质
        /// </summary>
        /// <param name="filterSize">过滤尺寸</param>
        public void FilterDrug(double filterSize)
        {
            //从artifactList中获取列表，因为该列表含有有序性
            for (int i = artifactList.Count - 1; i >= 0; i--)
            {
                //气体与液体类物料不进行过滤
                if (artifactList[i].ArtType != ArtifactType.Gas
                    && artifactList[i].ArtType != ArtifactType.GasMixture
                    && artifactList[i].ArtType != ArtifactType.Solution
                    && artifactList[i].ArtType != ArtifactType.Liquid
                    && artifactList[i].ArtType != ArtifactType.LiquidMixture)
                {
                    // The returned artifact is ignored here. Walking from the end keeps the lower
                    // indices valid if the artifact at i leaves artifactList during the call.
                    FilterDrug(artifactList[i], filterSize);
                }
            }
        }

        private BaseArtifact FilterDrug(BaseArtifact srcArtifact, double filterSize)
        {
            // Collects the solid matters at or above filterSize; matters of any other physical
            // type inside the artifact are never collected.
            List<ChemicalMatter> filMatterList = null;
            foreach (ChemicalMatter chemMat in srcArtifact.Matters)
            {
                if (chemMat.phyType != PhysicalType.Solid)
                {
                    continue;
                }
                // The negated test keeps matters whose dimensions are equal to or above
                // filterSize, and also a NaN dimension, since NaN < filterSize is false. With
                // filterSize 0.5, a matter of 0.2 stays in the source, while one of 0.5 or 1.0 is
                // collected.
                if (!(chemMat.chemicalForm.Record.dimensions
                    < filterSize))
                {
                    if (filMatterList == null)
                    {
                        filMatterList = new List<ChemicalMatter>();
                    }
                    filMatterList.Add(chemMat);
                }
            }

            // If no matter is collected, nothing is split off and null is returned with no event.
            if (filMatterList == null || filMatterList.Count < 1)
            {
                return null;
            }

            // When every matter is held back, the whole artifact is cloned and goes out, and the
            // source is marked Filterred. The container component then destroys its item, whose
            // Delete event removes the source from this container inside the caller's loop.
            if (srcArtifact.Matters.Count == filMatterList.Count)
            {
                //产生一个新的物料，过滤出容器
                BaseArtifact outputAtf = srcArtifact.Clone(true);
                // The copy is announced as FilterOut and the source as Filterred. The copy is not
                // added to this container's dictionary.
                NotifyArtifactEvent(outputAtf,
                    new ArtifactChangeData(ArtifactNotifyType.FilterOut,
                    "", ""));
                NotifyArtifactEvent(srcArtifact, new ArtifactChangeData(
                    ArtifactNotifyType.Filterred, "", ""));
                return outputAtf;
            }
            //出了筛选反应室之后创建新的物料
            BaseArtifact filterArtifact = new BaseArtifact(System.Guid.NewGuid().ToString(),
                filMatterList.Count > 1 ? ArtifactType.SolidMixture : ArtifactType.Solid);
            // In the partial case, a fresh artifact with a new Guid is built for the collected
            // matters. It is typed Solid for one matter and SolidMixture for more, and it takes
            // the source's temperature.
            filterArtifact.Temperature = srcArtifact.Temperature;
            // A single matter lends the new artifact its own Chinese and English names; several
            // matters get the generic mixture names.
            if (1 == filMatterList.Count)
            {
                filterArtifact.CnName = filMatterList[0].chemicalForm.Record.cnName;
                filterArtifact.EnName = filMatterList[0].chemicalForm.Record.enName;
            }
            else
            {
                filterArtifact.CnName = "混合固体";
                filterArtifact.EnName = "Solid Mixture";
            }

            //删掉原来物料的该物质
            foreach (ChemicalMatter cm in filMatterList)
            {
                // The collected matters are removed from the source and its data refreshed before
                // the new artifact is initialised with them. The source keeps its Guid and stays
                // in the container.
                srcArtifact.RemoveMatter(cm);
            }
            srcArtifact.RefreshData();
            filterArtifact.InitMatters(filMatterList);

            // Only the new artifact gets an event. It is never put into artifactDict, so once
            // returned it lies outside this container.
            NotifyArtifactEvent(filterArtifact,
                new ArtifactChangeData(ArtifactNotifyType.FilterOut,
                "", ""));
            return filterArtifact;
        }

        /// <summary>
        /// 清理容器所有物料
        /// </summary>
        public void ClearArtifact()
        {
            // The lock guards the whole clear against other code that locks SyncObject. Keys are
            // copied to an array first so the loop does not enumerate the live dictionary while
            // OnDestroy calls run; both collections are then emptied.
            lock(SyncObject)
            {
                string[] keys = artifactDict.Keys.ToArray();
                for (int i = keys.Length - 1; i >= 0; i--)
                {
                    artifactDict[keys[i]].OnDestroy();
                }
                artifactDict.Clear();
                artifactList.Clear();
            }
        }
        #endregion

        #region 容器操作
        /// <summary>
        /// 减少容器内的物料，但是并不删除原物料
        /// 直接交给接收方容器
        /// </summary>
        /// <param name="artifactGuid"></param>
        /// <returns></returns>
        public ReturnCode ShiftOutArtifact(string artifactGuid)
        {
            // No event is raised and nothing is destroyed. The artifact only leaves both
            // collections and loses its OnArtifactChanged subscription, so it can be handed to
            // another container through ShiftInArtifact. An empty or unknown guid fails.
            if (!RemoveArtifactFromDict(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            return ReturnCode.Success;
        }

        public ReturnCode ShiftInArtifact(BaseArtifact artifact)
        {
            // Fails for null or for a Guid already present; like ShiftOutArtifact, it raises no
            // artifact event.
            if (!AddArtifactIntoDict(artifact))
            {
                return ReturnCode.Fail;
            }
            return ReturnCode.Success;
        }

        public ReturnCode TakeArtifact(string artifactGuid, double amount,
            ArtifactUnitType unitType, double guarantee = 0, string newArtID = "")
        {
            // Only the chosen unit's quantity is tested: a g request needs positive Mass and an ml
            // request positive Volume. Any other unit skips this test and is left to Take.
            if (string.IsNullOrEmpty(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            if (!artifactDict.ContainsKey(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            BaseArtifact artifact = artifactDict[artifactGuid];
            if ((ArtifactUnitType.g == unitType && artifact.Mass <= 0)
                || (ArtifactUnitType.ml == unitType && artifact.Volume <= 0))
            {
                return ReturnCode.Fail;
            }
            // Take returns the removed portion as a separate artifact, or null, and the null case
            // is reported as Fail.
            BaseArtifact takeArtifact = artifact.Take(amount, unitType, guarantee, newArtID);
            if (takeArtifact == null)
            {
                return ReturnCode.Fail;
            }

            // The portion is not added to any container. Its value changes are queued for the next
            // artifact-change flush, and the TakeOut event names this container as the source.
            AddArtifactNotifyData(takeArtifact.GetValueChangeData(false));
            NotifyArtifactEvent(takeArtifact, new ArtifactChangeData(
                ArtifactNotifyType.TakeOut, Guid, ""));
            return ReturnCode.Success;
        }

        public ReturnCode TakeArtifact(PhysicalType physical, ShapeType shape,
            double amount, ArtifactUnitType unitType, string newArtID = "")
        {
            // The first match is picked before mixing, and the other overload looks its Guid up
            // again, so the call returns Fail if mixing leaves that artifact outside artifactDict.
            // Matches follow dictionary enumeration order, not artifactList order.
            List<BaseArtifact> artifacts = FindPhysicalArtifact(physical, shape);
            if (artifacts == null || artifacts.Count == 0)
            {
                return ReturnCode.Fail;
            }
            BaseArtifact take = artifacts[0];
            // The mixer runs only when more than one artifact matched and a MixProcessor exists.
            if (artifacts.Count > 1 && mixProcessor != null)
            {
                mixProcessor.MixArtifacts(artifacts);
            }
            return TakeArtifact(take.Guid, amount, unitType, 0, newArtID);
        }

        public ReturnCode TransArtifact(IContainer dstContainer, string artifactGuid,
            double amount, ArtifactUnitType unitType, double guarantee = 0, string newArtID = "")
        {
            if (string.IsNullOrEmpty(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            if (!artifactDict.ContainsKey(artifactGuid))
            {
                return ReturnCode.Fail;
            }
            // Only ReactionContainer targets are accepted, because the transfer calls AddArtifact
            // and NotifyArtifactEvent on the target directly. Any other IContainer fails before
            // anything is taken.
            ReactionContainer dstContainerEx = dstContainer as ReactionContainer;
            if (dstContainerEx == null)
            {
                return ReturnCode.Fail;
            }
            BaseArtifact artifact = artifactDict[artifactGuid];
            if ((ArtifactUnitType.g == unitType && artifact.Mass <= 0)
                || (ArtifactUnitType.ml == unitType && artifact.Volume <= 0))
            {
                return ReturnCode.Fail;
            }
            BaseArtifact takeArtifact = artifact.Take(amount, unitType, guarantee, newArtID);
            if (takeArtifact == null)
            {
                return ReturnCode.Fail;
            }
            if (takeArtifact.PhyType == PhysicalType.Gas)
            {
                // Taken gas is capped at 150 on its way out: a portion at 200 arrives at 150,
                // while one at 80 keeps 80.
                takeArtifact.Temperature = Math.Min(takeArtifact.Temperature, 150d);
            }
            // The portion's value changes are queued here, and the TransOut event names both this
            // container and the target.
            AddArtifactNotifyData(takeArtifact.GetValueChangeData(false));
            NotifyArtifactEvent(takeArtifact, new ArtifactChangeData(
                ArtifactNotifyType.TransOut, Guid, dstContainer.Guid));

            // If the target refuses the artifact, the taken part stays in this container as a new
            // artifact and Fail is returned.
            if (dstContainerEx.AddArtifact(takeArtifact) != ReturnCode.Success)
            {
                // The New event is recorded before AddArtifactIntoDict, the same order
                // OnNewArtifactGenerated uses.
                NotifyArtifactEvent(takeArtifact, new ArtifactChangeData(
                    ArtifactNotifyType.New, Guid, ""));
                AddArtifactIntoDict(takeArtifact);
                return ReturnCode.Fail;
            }
            // On success the target records a TransIn event carrying the portion's mass and volume
            // in changeAmount, after its own Add event from AddArtifact.
            ArtifactChangeData changeData = new ArtifactChangeData(
                        ArtifactNotifyType.TransIn, Guid, dstContainer.Guid);
            changeData.changeAmount = new ArtifactAmount(takeArtifact.Mass,
                takeArtifact.Volume);
            dstContainerEx.NotifyArtifactEvent(takeArtifact, changeData);
            return ReturnCode.Success;
        }

        public ReturnCode TransArtifact(IContainer dstContainer, PhysicalType physical,
            double amount, string newArtID = "")
        {
            if (!(dstContainer is ReactionContainer))
            {
                return ReturnCode.Fail;
            }
            // Only Liquid and Gas are accepted, and the match below is exact on PhyType, so
            // Solution artifacts are never picked here even though FindPhysicalArtifact treats
            // Liquid and Solution alike. The amount is always taken in ml.
            if (physical != PhysicalType.Liquid && physical != PhysicalType.Gas)
            {
                return ReturnCode.Fail;
            }
            List<BaseArtifact> artifacts = new List<BaseArtifact>();
            foreach (BaseArtifact atf in artifactDict.Values)
            {
                if (atf.PhyType == physical)
                {
                    artifacts.Add(atf);
                }
            }
            if (artifacts.Count == 0)
            {
                return ReturnCode.Fail;
            }
            // artifacts[0] is read after mixing, whereas the shape overloads capture their pick
            // before calling the mixer.
            if (artifacts.Count > 1 && mixProcessor != null)
            {
                mixProcessor.MixArtifacts(artifacts);
            }
            return TransArtifact(dstContainer, artifacts[0].Guid, amount,
                ArtifactUnitType.ml, 0, newArtID);
        }

        public ReturnCode TransArtifact(IContainer dstContainer, PhysicalType physical,
            ShapeType shape, double amount, ArtifactUnitType unitType, string newArtID = "")
        {
            if (!(dstContainer is ReactionContainer))
            {
                return ReturnCode.Fail;
            }
            List<BaseArtifact> artifacts = FindPhysicalArtifact(physical, shape);
            if (artifacts == null || artifacts.Count == 0)
            {
                return ReturnCode.Fail;
            }
            // Unlike the physical-only overload, this accepts any type that FindPhysicalArtifact
            // matches and passes the caller's unit through.
            BaseArtifact input = artifacts[0];
            if (artifacts.Count > 1 && mixProcessor != null)
            {
                mixProcessor.MixArtifacts(artifacts);
            }
            return TransArtifact(dstContainer, input.Guid, amount, unitType, 0, newArtID);
        }

        public ReturnCode MixArtifacts(List<string> artifactGuids)
        {
            // At least two guids must be given, and a MixProcessor must exist.
            if (artifactGuids == null || artifactGuids.Count <= 1)
            {
                return ReturnCode.Fail;
            }
            if (mixProcessor == null)
            {
                return ReturnCode.Fail;
            }
            List<BaseArtifact> artifacts = new List<BaseArtifact>();
            // Unknown guids are skipped silently and duplicates are not removed, so the ids a, a
            // yield a two-entry list of the same artifact, which passes the count check.
            foreach (string guid in artifactGuids)
            {
                if (artifactDict.ContainsKey(guid))
                {
                    artifacts.Add(artifactDict[guid]);
                }
            }
            if (artifacts.Count <= 1)
            {
                return ReturnCode.Fail;
            }
            // Success only means the mixer was called; the outcome of the mixing is not checked.
            mixProcessor.MixArtifacts(artifacts);
            return ReturnCode.Success;
        }

        #endregion

        #region 字典与列表维护
        private bool AddArtifactIntoDict(BaseArtifact artifact)
        {
            if (artifact == null)
            {
                return false;
            }
            if (artifactDict.ContainsKey(artifact.Guid))
            {
                return false;
            }
            // The handler is attached before the insert, so Delete, Mixed and Filterred events
            // from the artifact reach OnArtifactChanged, which removes the artifact again.
            artifact.ArtifactEvent += OnArtifactChanged;
            artifactDict.Add(artifact.Guid, artifact);

            //这样可以防止堆叠物料能叠多层，添加会查找一次下标，针对绝大部分情况
            if (-1 == artifactList.IndexOf(artifact))
            {
                // An artifact already in the list is not appended again and keeps its first
                // position.
                artifactList.Add(artifact);
            }
            return true;
        }

        private bool RemoveArtifactFromDict(BaseArtifact artifact)
        {
            if (artifact == null)
            {
                return false;
            }
            return RemoveArtifactFromDict(artifact.Guid);
        }

        private bool RemoveArtifactFromDict(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return false;
            }
            if (!artifactDict.ContainsKey(guid))
            {
                return false;
            }
            BaseArtifact artifact = artifactDict[guid];
            // Detaching first keeps a removed artifact's later events from reaching this
            // container.
            artifact.ArtifactEvent -= OnArtifactChanged;
            artifactDict.Remove(guid);

            int index = artifactList.IndexOf(artifact);
            if (index >= 0)
            {
                artifactList.Remove(artifact);
            }
            return true;
        }
        #endregion

        #region 其他逻辑
        private void UpdateTotalMass()
        {
            // Sums Mass over artifactList; an empty container gives 0.
            double mass = 0;
            for (int i = AllArtifacts.Count - 1; i >= 0; i--)
            {
                mass += AllArtifacts[i].Mass;
            }
            artifactTotalMass = mass;
        }

        private List<BaseArtifact> FindPhysicalArtifact(PhysicalType physical, ShapeType shape)
        {
            // Returns an empty list, never null, for combinations outside the three branches.
            // Solid matches only with Powder or Smog, and then only artifacts of that same shape.
            // Liquid and Solution each match both liquid and solution artifacts whatever the
            // shape, and Gas ignores the shape.
            List<BaseArtifact> resList = new List<BaseArtifact>();
            if (physical == PhysicalType.Solid
                && (shape == ShapeType.Powder || shape == ShapeType.Smog))
            {
                foreach (BaseArtifact atf in artifactDict.Values)
                {
                    if (atf.PhyType == PhysicalType.Solid && atf.ShType == shape)
                    {
                        resList.Add(atf);
                    }
                }
            }
            else if (physical == PhysicalType.Liquid || physical == PhysicalType.Solution)
            {
                foreach (BaseArtifact atf in artifactDict.Values)
                {
                    if (atf.PhyType == PhysicalType.Liquid
                        || atf.PhyType == PhysicalType.Solution)
                    {
                        resList.Add(atf);
                    }
                }
            }
            else if (physical == PhysicalType.Gas)
            {
                foreach (BaseArtifact atf in artifactDict.Values)
                {
                    if (atf.PhyType == PhysicalType.Gas)
                    {
                        resList.Add(atf);
                    }
                }
            }
            return resList;
        }

        /// <summary>
        /// 更新容器内部数据
        /// </summary>
        public void UpdateSpecHeat()
        {
            // The coefficient is the mass-weighted average over all artifacts. For 10 g at 4.2 and
            // 30 g at 0.8, the total is 40 g and the result is 4.2*10/40 + 0.8*30/40 = 1.05 + 0.6
            // = 1.65. With zero total mass it stays 0, which also avoids dividing by zero.
            UpdateTotalMass();
            double shc = 0;
            if (this.ArtifactTotalMass > 0)
            {
                for (int i = AllArtifacts.Count - 1; i >= 0; i--)
                {
                    shc += AllArtifacts[i].SpecHeatCoefficient * AllArtifacts[i].Mass
                    / this.ArtifactTotalMass;
                }
            }
            specHeatCoefficient = shc;
        }

        public void UpdateArtifactInfos()
        {
            // Walking backwards puts the newest artifact first. A new list replaces the old one
            // instead of clearing it, so a list obtained earlier from AllArtifactInfos keeps its
            // old contents.
            List<ChemArtifactInfo> infoList = new List<ChemArtifactInfo>();
            for (int i = AllArtifacts.Count - 1; i >= 0; i--)
            {
                infoList.Add(this.AllArtifacts[i].GetArtifactInfo());
            }
            artifactInfos = infoList;
        }
        #endregion
    }

    internal partial class ReactionContainer
    {
        /// <summary>
        /// 化学容器所用到的组件掩码
        /// </summary>
        private int processorMask = 255;

        /// <summary>
        /// 当前容器下的药品字典，key为药品的唯一ID，value为BaseArtifact类型
        /// </summary>
        private Dictionary<string, BaseArtifact> artifactDict = new Dictionary<string, BaseArtifact>();
        /// <summary>
        /// 碎片列表有序性到最后一个是数据的有序，即最大下标数组元素就是最新的碎片
        /// 上面artifactDict是无序的，为了确保同一种碎片药 的有序性和堆叠问题，增加此变量
        /// </summary>
        private List<BaseArtifact> artifactList = new List<BaseArtifact>();

        /// <summary>
        /// Info list rebuilt by UpdateArtifactInfos.
        /// </summary>
        private List<ChemArtifactInfo> artifactInfos = new List<ChemArtifactInfo>();

        /// <summary>
        /// Lock object that ClearArtifact holds while emptying the collections.
        /// </summary>
        private object SyncObject = new object();

        #region 成员变量
        /// <summary>
        /// 获取当前容器的GUID
        /// </summary>
        /// <returns></returns>
        private string guid = String.Empty;
        /// <summary>
        /// Empty until OnCreate assigns it; change descriptions record it as this container's id.
        /// </summary>
        public string Guid { get => guid; }
        #endregion

        #region 回调事件
        /// <summary>
        /// Raised synchronously from NotifyArtifactEvent for every artifact change, with this
        /// container as sender, apart from the batched notifications below.
        /// </summary>
        public event EventHandler<ArtifactEventArgs> OnArtifactEvent;

        /// <summary>
        /// Raised with arrays built from the buffers below when UnifyNotifyProcessor signals a
        /// flush. Reaction starts and reaction ends both come through this one event, in separate
        /// batches.
        /// </summary>
        public event Action<ReactionNotifyData[]> OnReactionNotify;

        public event Action<MatterReactAmountNotifyData[]> OnMatterReactAmountNotify;

        public event Action<ArtifactChangeNotifyData[]> OnArtifactChangeNotify;

        public event Action<PhenomenonNotifyData[]> OnPhenomenonNotify;

        /// <summary>
        /// Forwarded at once from the reactor's exception event, with this container as sender.
        /// </summary>
        public event EventHandler<ChemistryExceptionEventArgs> OnExceptionNotify;

        /// <summary>
        /// Handlers are added through RegisterValueChangedCallBack and receive the DataStruct
        /// arrays that UnifyNotifyProcessor passes on.
        /// </summary>
        protected event Action<DataStruct[]> OnValueChanged;

        /// <summary>
        /// Pending artifact value changes, deduplicated on insert by AddArtifactNotifyData and
        /// emptied by OnArtifactChangedNotify.
        /// </summary>
        private List<ArtifactValueNotifyData> artifactNotifyDatas =
            new List<ArtifactValueNotifyData>();

        /// <summary>
        /// Change descriptions per artifact Guid, filled by AddChangeDatas on every
        /// NotifyArtifactEvent and cleared on each artifact-change flush.
        /// </summary>
        private Dictionary<string, List<ArtifactChangeData>> artifactChangeDatas =
            new Dictionary<string, List<ArtifactChangeData>>();

        /// <summary>
        /// Phenomena in arrival order, with no deduplication.
        /// </summary>
        private List<PhenomenonNotifyData> phenomenonDatas =
            new List<PhenomenonNotifyData>();

        //为了避免在同一毫秒内多次更新，转移到了反应容器执行
        private Dictionary<string, ReactionNotifyData> startReactionDatas =
            new Dictionary<string, ReactionNotifyData>();
        /// <summary>
        /// Like startReactionDatas, keyed by reaction formula, so several reports for one formula
        /// between flushes leave only the latest.
        /// </summary>
        private Dictionary<string, ReactionNotifyData> endReactionDatas =
            new Dictionary<string, ReactionNotifyData>();

        /// <summary>
        /// Also keyed by formula; a repeat report only replaces reactDatas on the entry stored
        /// first.
        /// </summary>
        private Dictionary<string, MatterReactAmountNotifyData> matterReactDatas =
            new Dictionary<string, MatterReactAmountNotifyData>();
        #endregion

        #region 反应组件与流程
        private const int PHENOMENON_QUEUE_SIZE = 15;   //五感显示队列最大长度
        private const int REACTION_QUEUE_SIZE = 10;     //反应历史队列最大长度

        /// <summary>
        /// Created in OnCreate. mixProcessor is also kept as a field so the container can call
        /// MixArtifacts directly; it is null before OnCreate.
        /// </summary>
        private Reactor reactor;
        private ContainerProcessor containerProcessor;
        private MixProcessor mixProcessor;
        #endregion

        #region 创建销毁接口
        /// <summary>
        /// 创建时初始化反应器及各组件
        /// </summary>
        internal virtual void OnCreate(string guid)
        {
            // Sets the identity, then builds the reactor and its components and wires each
            // callback into this container's buffers. ContainerProcessor receives this object as
            // both environment and collector, ReactProcessor feeds the reaction buffers, and
            // UnifyNotifyProcessor's six events drive the flush methods. ProcessorMask is not
            // applied here.
            this.guid = guid;
            reactor = ReactorManager.CreatReactor();
            reactor.OnExceptionHappened += OnReactorExceptionNotify;

            containerProcessor = reactor.AddComponent<ContainerProcessor>();
            containerProcessor.Environment = this;
            containerProcessor.Collector = this;
            containerProcessor.OnNewArtifactEvent += OnNewArtifactGenerated;
            containerProcessor.OnPhenomenonEvent += OnPhenomenonChanged;

            reactor.AddComponent<HeatCollectProcessor>();
            reactor.AddComponent<DissolveProcessor>();
            var reactProcessor = reactor.AddComponent<ReactProcessor>();
            reactProcessor.OnReactionEvent += OnReactionChanged;
            reactProcessor.OnMatterReactEvent += OnMatterReactAmount;
            mixProcessor = reactor.AddComponent<MixProcessor>();
            reactor.AddComponent<AdsorbProcessor>();
            reactor.AddComponent<IonizeProcessor>();
            reactor.AddComponent<IndicatorProcessor>();
            reactor.AddComponent<PhaseProcessor>();
            reactor.AddComponent<HeatShareProcessor>();
            var notifyProcessor = reactor.AddComponent<UnifyNotifyProcessor>();
            notifyProcessor.OnReactionStartNotify += OnReactionStartedNotify;
            notifyProcessor.OnMatterReactAmountNotify += OnMatterReactedAmountNotify;
            notifyProcessor.OnArtifactChangeNotify += OnArtifactChangedNotify;
            notifyProcessor.OnContainerValueChangeNotify += OnContainerValueChangedNotify;
            notifyProcessor.OnPhenomenonNotify += OnPhenomenonedNotify;
            notifyProcessor.OnReactionEndNotify += OnReactionEndedNotify;
        }

        public ReturnCode Destroy()
        {
            // Only the exception handler is detached before the reactor is removed; artifacts are
            // left in place, and ClearArtifact is a separate call.
            reactor.OnExceptionHappened -= OnReactorExceptionNotify;
            ReactorManager.RemoveReactor(reactor);
            return ReturnCode.Success;
        }

        public void InitReaction()
        {
            // These three forward straight to the reactor, so they throw a NullReferenceException
            // if OnCreate has not run.
            reactor.Init();
        }

        public void StartReaction()
        {
            reactor.Start();
        }

        public void StopReaction()
        {
            reactor.Stop();
        }
        #endregion

        #region 事件触发回调
        /// <summary>
        /// 更新反应事件，该事件不执行回调，统一为UnifyNotifyProcessor组件服务
        /// </summary>
        /// <param name="notifyData">反应通知数据，含反应式与反应状态</param>
        private void OnReactionChanged(ReactionNotifyData notifyData)
        {
            if (notifyData == null)
            {
                return;
            }
            // State Start goes to the start buffer and every other state to the end buffer, each
            // keyed by formula, with a later report overwriting an earlier one.
            if (notifyData.state == ReactionState.Start)
            {
                if (startReactionDatas.ContainsKey(notifyData.formula))
                {
                    startReactionDatas[notifyData.formula] = notifyData;
                }
                else
                {
                    startReactionDatas.Add(notifyData.formula, notifyData);
                }
            }
            else
            {
                if (endReactionDatas.ContainsKey(notifyData.formula))
                {
                    endReactionDatas[notifyData.formula] = notifyData;
                }
                else
                {
                    endReactionDatas.Add(notifyData.formula, notifyData);
                }
            }
        }

        private void OnMatterReactAmount(MatterReactAmountNotifyData notifyData)
        {
            if (notifyData == null || notifyData.reactDatas == null)
            {
                return;
            }
            else
            {
                // For a formula already held, only reactDatas is copied onto the stored object, so
                // its other fields keep the values from the first report since the last flush.
                if (matterReactDatas.ContainsKey(notifyData.reactFormula))
                {
                    matterReactDatas[notifyData.reactFormula].reactDatas =
                        notifyData.reactDatas;
                }
                else
                {
                    matterReactDatas.Add(notifyData.reactFormula, notifyData);
                }
            }
        }

        private void OnPhenomenonChanged(object sender, PhenomenonEventArgs eventArgs)
        {
            // Null arguments or data are dropped; every other phenomenon is appended, repeats
            // included.
            if (eventArgs == null || eventArgs.phData == null)
            {
                return;
            }
            phenomenonDatas.Add(eventArgs.phData);
        }

        private void OnReactorExceptionNotify(object sender, ChemistryExceptionEventArgs eventArgs)
        {
            if (OnExceptionNotify != null)
            {
                OnExceptionNotify(this, eventArgs);
            }
        }

        private void OnNewArtifactGenerated(object sender, NewArtifactEventArgs eventArgs)
        {
            BaseArtifact artifact = eventArgs.artifact;
            if (artifact == null)
            {
                return;
            }
            // A new artifact from the reactor is announced as New from this container before it
            // joins the collections and gets OnArtifactChanged attached.
            NotifyArtifactEvent(artifact, new ArtifactChangeData(
                ArtifactNotifyType.New, Guid, ""));
            AddArtifactIntoDict(artifact);
        }

        private void OnArtifactChanged(object sender, ArtifactEventArgs eventArgs)
        {
            // Events with missing arguments, artifact or change data are ignored.
            if (eventArgs == null || eventArgs.engineArtifact == null
                || eventArgs.artifactData == null)
            {
                return;
            }
            BaseArtifact artifact = eventArgs.engineArtifact;
            ArtifactNotifyType notifyType = eventArgs.artifactData.changeDesc.notifyType;
            // Delete, Mixed and Filterred all end the artifact's stay: its final values are queued
            // through GetValueChangeData(true), and it is removed and detached. Every other change
            // type leaves it in place.
            if (notifyType == ArtifactNotifyType.Delete
                || notifyType == ArtifactNotifyType.Mixed
                || notifyType == ArtifactNotifyType.Filterred)
            {
                AddArtifactNotifyData(artifact.GetValueChangeData(true));
                RemoveArtifactFromDict(artifact);
            }
            //NotifyArtifactEvent要求赋值当前容器id
            eventArgs.artifactData.changeDesc.fromContainerID = Guid;
            // The shared changeDesc object is stamped with this container's Guid and then
            // recorded, so every other holder of that object sees the new fromContainerID.
            NotifyArtifactEvent(artifact, eventArgs.artifactData.changeDesc);
        }

        private void OnReactionStartedNotify()
        {
            // With no subscriber the method returns before clearing, so reports stay buffered
            // until someone subscribes. OnMatterReactedAmountNotify, OnReactionEndedNotify and
            // OnPhenomenonedNotify follow the same pattern.
            if (OnReactionNotify == null)
            {
                return;
            }
            if (startReactionDatas.Count == 0)
            {
                return;
            }
            // The buffer is copied to an array and cleared before the event is raised, so reports
            // added by handlers go into the next batch.
            ReactionNotifyData[] notifyDatas = new ReactionNotifyData[startReactionDatas.Count];
            startReactionDatas.Values.CopyTo(notifyDatas, 0);
            startReactionDatas.Clear();
            OnReactionNotify(notifyDatas);
        }

        private void OnMatterReactedAmountNotify()
        {
            if (OnMatterReactAmountNotify == null)
            {
                return;
            }
            if (matterReactDatas.Count == 0)
            {
                return;
            }
            MatterReactAmountNotifyData[] notifyDatas =
                new MatterReactAmountNotifyData[matterReactDatas.Count];
            matterReactDatas.Values.CopyTo(notifyDatas, 0);
            matterReactDatas.Clear();
            OnMatterReactAmountNotify(notifyDatas);
        }

        private void OnReactionEndedNotify()
        {
            if (OnReactionNotify == null)
            {
                return;
            }
            if (endReactionDatas.Count == 0)
            {
                return;
            }
            ReactionNotifyData[] notifyDatas = new ReactionNotifyData[endReactionDatas.Count];
            endReactionDatas.Values.CopyTo(notifyDatas, 0);
            endReactionDatas.Clear();
            OnReactionNotify(notifyDatas);
        }

        private void OnArtifactChangedNotify(ArtifactValueNotifyData[] notifyDatas)
        {
            // With no subscriber, the incoming notifyDatas are dropped here instead of buffered,
            // and neither cache is cleared.
            if (OnArtifactChangeNotify == null)
            {
                return;
            }
            if (notifyDatas != null && notifyDatas.Length > 0)
            {
                artifactNotifyDatas.AddRange(notifyDatas);
            }

            List<ArtifactChangeNotifyData> changeNotifyList =
            new List<ArtifactChangeNotifyData>();
            // Each buffered value change is paired with the descriptions recorded for its
            // componentId in artifactChangeDatas, or, when there are none, with a single React
            // description from this container. Descriptions for artifacts with no value change in
            // this batch are discarded when the cache is cleared.
            foreach (ArtifactValueNotifyData notifyData in artifactNotifyDatas)
            {
                ArtifactChangeNotifyData changeNotifyData =
                    new ArtifactChangeNotifyData(notifyData.componentId,
                    notifyData.artName, notifyData.changedDatas);
                //如果绑定到了其他容器的信息，那么当前需要记录该改变容器的信息
                if (artifactChangeDatas.ContainsKey(notifyData.componentId))
                {
                    changeNotifyData.changeDescs
                    = artifactChangeDatas[notifyData.componentId].ToArray();
                }
                else
                {
                    changeNotifyData.changeDescs = new ArtifactChangeData[]{
                    new ArtifactChangeData(ArtifactNotifyType.React, Guid, "")
                };
                }
                changeNotifyList.Add(changeNotifyData);
            }
            // Both caches are emptied before the event is raised, and no event is raised for an
            // empty batch.
            artifactNotifyDatas.Clear();
            artifactChangeDatas.Clear();
            if (changeNotifyList.Count > 0)
            {
                OnArtifactChangeNotify(changeNotifyList.ToArray());
            }
        }

        private void OnContainerValueChangedNotify(DataStruct[] datas)
        {
            if (OnValueChanged != null)
            {
                // Passes the array through unchanged; value changes are not buffered.
                OnValueChanged(datas);
            }
        }

        private void OnPhenomenonedNotify()
        {
            if (OnPhenomenonNotify == null)
            {
                return;
            }
            if (phenomenonDatas.Count == 0)
            {
                return;
            }
            PhenomenonNotifyData[] notifyDatas = new PhenomenonNotifyData[phenomenonDatas.Count];
            phenomenonDatas.CopyTo(notifyDatas, 0);
            phenomenonDatas.Clear();
            OnPhenomenonNotify(notifyDatas);
        }
        #endregion

        #region 信息发送
        private void NotifyArtifactEvent(BaseArtifact artifact, ArtifactChangeData changeData)
        {
            if (artifact != null)
            {
                // Every artifact event passes through here. The description is recorded for the
                // next artifact-change flush and then raised at once to OnArtifactEvent; a null
                // artifact records nothing.
                ArtifactNotifyData notifyData = new ArtifactNotifyData(
                    artifact.Guid, artifact.CnName, changeData);
                AddChangeDatas(notifyData);
                //下面这个事件回调执行效率不是必要优化的，作为一个单独接口给UI层使用
                if (OnArtifactEvent != null)
                {
                    OnArtifactEvent(this, new ArtifactEventArgs(artifact, notifyData));
                }
            }
        }

        private void AddChangeDatas(ArtifactNotifyData notifyData)
        {
            if (notifyData == null)
            {
                return;
            }
            // A description already listed for the artifact, by the list's equality check, is not
            // added twice, so one flush reports each distinct description once per artifact.
            if (!artifactChangeDatas.ContainsKey(notifyData.artifactId))
            {
                artifactChangeDatas.Add(notifyData.artifactId,
                    new List<ArtifactChangeData>());
                artifactChangeDatas[notifyData.artifactId].Add(notifyData.changeDesc);
            }
            else
            {
                if (!artifactChangeDatas[notifyData.artifactId].
                    Contains(notifyData.changeDesc))
                {
                    artifactChangeDatas[notifyData.artifactId].Add(notifyData.changeDesc);
                }
            }
        }

        internal void RegisterValueChangedCallBack(Action<DataStruct[]> callBack)
        {
            // These add and remove handlers on OnValueChanged, which is protected and so cannot be
            // subscribed to directly from outside the class hierarchy.
            this.OnValueChanged += callBack;
        }

        internal void UnRegisterValueChangedCallBack(Action<DataStruct[]> callBack)
        {
            this.OnValueChanged -= callBack;
        }

        /// <summary>
        /// 添加或更改物料改变的缓存数据
        /// </summary>
        /// <param name="notifyData"></param>
        private void AddArtifactNotifyData(ArtifactValueNotifyData notifyData)
        {
            if (notifyData == null)
            {
                return;
            }
            // Deduplicated with the list's equality check, so data queued twice before a flush
            // appears once.
            if (!artifactNotifyDatas.Contains(notifyData))
            {
                artifactNotifyDatas.Add(notifyData);
            }
        }
        #endregion

        #region 内部接口
        public double SpeedRate
        {
            get
            {
                // Reads and writes the reactor's SpeedRate directly, so it needs OnCreate to have
                // run.
                return this.reactor.SpeedRate;
            }
            set
            {
                this.reactor.SpeedRate = value;
            }
        }

        public int ProcessorMask
        {
            get
            {
                return this.processorMask;
            }
            set
            {
                // The field is stored first and then pushed to the components. ApplyProcessorMask
                // returns early while there is no reactor, leaving the stored value unapplied
                // until the next set.
                processorMask = value;
                this.ApplyProcessorMask(processorMask);
            }
        }

        /// <summary>
        /// Bits map to components: 1 ReactProcessor, 2 MixProcessor, 4 DissolveProcessor and
        /// IonizeProcessor together, 8 IndicatorProcessor, 16 HeatCollectProcessor and
        /// HeatShareProcessor together, 32 PhaseProcessor, 64 UnifyNotifyProcessor. Higher bits,
        /// ContainerProcessor and AdsorbProcessor are not touched. With mask 5 (1 | 4), react,
        /// dissolve and ionize are enabled and the other listed components disabled.
        /// </summary>
        private void ApplyProcessorMask(int mask)
        {
            if (this.reactor == null) { return; }

            ReactProcessor reactProcessor = this.reactor.GetComponent<ReactProcessor>();
            if (reactProcessor != null)
            {
                reactProcessor.Enabled = (mask & 1) != 0;
            }

            MixProcessor mixProcessor = this.reactor.GetComponent<MixProcessor>();
            if (mixProcessor != null)
            {
                mixProcessor.Enabled = (mask & 2) != 0;
            }

            DissolveProcessor dissolveProcessor = this.reactor.GetComponent<DissolveProcessor>();
            IonizeProcessor ionizeProcessor = this.reactor.GetComponent<IonizeProcessor>();
            // Paired components change only when both are present; if either is missing, neither
            // is touched.
            if (dissolveProcessor != null && ionizeProcessor != null)
            {
                dissolveProcessor.Enabled = ionizeProcessor.Enabled =
                (mask & 4) != 0;
            }

            IndicatorProcessor indicatorProcessor = this.reactor.GetComponent<IndicatorProcessor>();
            if (indicatorProcessor != null)
            {
                indicatorProcessor.Enabled = (mask & 8) != 0;
            }

            HeatCollectProcessor collectProcessor = this.reactor.GetComponent<HeatCollectProcessor>();
            HeatShareProcessor shareProcessor = this.reactor.GetComponent<HeatShareProcessor>();
            if (collectProcessor != null && shareProcessor != null)
            {
                collectProcessor.Enabled = shareProcessor.Enabled =
                (mask & 16) != 0;
            }

            PhaseProcessor phaseProcessor = this.reactor.GetComponent<PhaseProcessor>();
            if (phaseProcessor != null)
            {
                phaseProcessor.Enabled = (mask & 32) != 0;
            }

            UnifyNotifyProcessor notifyProcessor = this.reactor.GetComponent<UnifyNotifyProcessor>();
            if (notifyProcessor != null)
            {
                notifyProcessor.Enabled = (mask & 64) != 0;
            }
        }
        #endregion
    }
}
