/*
 * Base for simulated containers that hold drugs. It owns processors created by the subclass, an
 * optional heat medium and one engine ContainerComponent obtained from ChemistryEngineMgr. Drug
 * operations check names, wrap the processor call in a closure queued on ChemistryContainerMgr
 * with OwnerPara, and return before that closure runs. Closures read the processor fields when
 * they execute, so once OnDestroy has nulled those fields, queued work does nothing. BaseOwner
 * hooks delegate to the processors, and the On* handlers re-raise incoming events to subscribers.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Engine;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryContainer.Interface;
using RalvoRo.ChemistryContainer.Events;


namespace RalvoRo.ChemistryContainer
{
    abstract class ReactionOwner : BaseOwner, IReactionOwner
    {
        /// <summary>
        /// Set only through SetContainerHeight, which stores 0 when the height fails
        /// DataHelper.CheckAmount.
        /// </summary>
        public double containerHeight; /*容器高度*/
        /// <summary>
        /// Holds the angle as passed to SetRotationAngle; RotationRadian is recomputed from it
        /// through MathFormular.GetRadian on each change.
        /// </summary>
        private double rotationAngle; /*旋转角度*/
        /// <summary>
        /// Null until CreateHeatMedium succeeds; the heat-source and heat-link methods return false
        /// while it is null.
        /// </summary>
        public HeatMedium heatMedium;
        /// <summary>
        /// The processor fields are filled by the subclass's CreateProcessor and nulled by
        /// OnDestroy. Most uses go through ?., but DrugIDList, UpdateSyneClearDrugs and the
        /// GetArtifact* queries dereference drugProcessor directly and need it set.
        /// </summary>
        public DrugProcessor drugProcessor;
        public PressureProcessor pressureProcessor;
        public OperateProcessor operateProcessor;
        public TransferProcessor transferProcessor;
        public HeatProcessor heatProcessor;
        protected EngineNotifyProcessor engineNotifyProcessor;

        #region property

        /// <summary>
        /// name and ownerID are inherited fields; BindComponent replaces ownerID with the engine
        /// component's ID.
        /// </summary>
        public string Name { get { return name; } }
        /// <summary>
        /// 容器ID
        /// </summary>
        public string OwnerID { get { return ownerID; } }
        /// <summary>
        /// 引擎容器对象
        /// </summary>
        public ContainerComponent EngineContainer { get; private set; }
        /// <summary>
        /// 容器中药液体积
        /// </summary>
        public abstract double GetLiquidLevel(double volume);//get
        /// <summary>
        /// y1 旋转角度中药液高度 
        /// </summary>
        public abstract double GetLiquidLevel(string channelName, double angle, double volume);//get

        protected abstract double GetGasVolume();
        /// <summary>
        /// 容器容积
        /// </summary>
        public double ContainerVolume { get; protected set; }


        /// <summary>
        /// 偏转角度弧度
        /// </summary>
        protected double RotationRadian { get; private set; }

        /// <summary>
        /// 容器中药气体积m^3
        /// </summary>
        public double GasVolume
        {
            get
            {
                // Each amount property reads drugProcessor and returns 0 before CreateProcessor
                // has run or after OnDestroy.
                return drugProcessor == null ? 0 : drugProcessor.GasVolume;
            }
        }
        /// <summary>
        /// 容器中药液体积m^3
        /// </summary>
        public double LiquidVolume
        {
            get
            {
                return drugProcessor == null ? 0 : drugProcessor.LiquidVolume;
            }
        }
        /// <summary>
        ///容器中药固体积m^3
        /// </summary>
        public double SolidVolume
        {
            get
            {
                return drugProcessor == null ? 0 : drugProcessor.SolidVolume;
            }
        }

        /// <summary>
        /// 容器中药气质量kg
        /// </summary>
        public double GasMass
        {
            get
            {
                return drugProcessor == null ? 0 : drugProcessor.GasMass;
            }
        }
        /// <summary>
        /// 容器中药液质量kg
        /// </summary>
        public double LiquidMass
        {
            get
            {
                return drugProcessor == null ? 0 : drugProcessor.LiquidMass;
            }
        }
        /// <summary>
        /// 容器中药固质量kg
        /// </summary>
        public double SolidMass
        {
            get
            {
                return drugProcessor == null ? 0 : drugProcessor.SolidMass;
            }
        }


        /// <summary>
        /// The getter needs drugProcessor; the setter hands the list to RecoverDrugID and is
        /// ignored while drugProcessor is null.
        /// </summary>
        public List<string> DrugIDList
        {
            get { return drugProcessor.DrugIDList; }
            set
            {
                drugProcessor?.RecoverDrugID(value);
            }
        }
        #endregion
      


      

        #region event

        /// <summary>
        /// Each event is raised by its matching On* handler below, with the original sender and
        /// args passed through unchanged.
        /// </summary>
        public event EventHandler<ParameterEventArgs> OnDrugChangedNotify;

        public event EventHandler<ParameterEventArgs> OnDrugListChangedNotify;

        public event EventHandler<ParameterEventArgs> OnContainerChangedNotify;

        public event EventHandler<DrugPhenomenonEventArgs> OnPhenomenonNotify;

        public event EventHandler<DrugReactionEventArgs> OnReactionNotify;

        public event EventHandler<ExceptionEventArgs> OnExceptionNotify;

        public event EventHandler<TransferDrugEventArgs> OnTransferDrugNotify;

        #endregion

        #region  container

        protected bool SetContainerHeight(double height)
        {
            // A rejected height resets the field to 0 instead of keeping the previous value, and
            // false tells the caller the config is bad.
            if (DataHelper.CheckAmount(height, false))
            {
                containerHeight = height;
                return true;
            }
            containerHeight = 0;
            Logger.ErrorLog("Config Error! Height is Less Then Zero");
            return false;
        }

        public bool SetRotationAngle(double angle)
        {
            // An out-of-range angle is logged and leaves the current angle untouched.
            if (!DataHelper.CheckAngle(angle))
            {
                Logger.ErrorLog("Angle is out of range");
                return false;
            }
            // Returns true only on a real change; setting the same angle again returns false
            // without logging, and the radian value is recomputed only here.
            if (rotationAngle != angle)
            {
                rotationAngle = angle;
                RotationRadian = MathFormular.GetRadian(rotationAngle);
                Logger.InfoLog("{0} Set Angle {1}", Name, rotationAngle.ToString());
                return true;
            }
            return false;
        }




        protected void SetOwnerPara()
        {
            // Each later AddContainerOperate call passes this object along with its action, and
            // OnDestroy marks it destroyed. Actions queued before this call carry whatever
            // OwnerPara held at that time.
            OwnerPara = new OwnerParameter(false);
        }


        public void SetMaxPressure(bool isMaxPressure)
        {
            // Ignored when no pressure processor exists.
            pressureProcessor?.SetIsMaxPressure(isMaxPressure);
        }
        #endregion

        #region event notify 
        /// <summary>
        /// The handlers forward their arguments to the matching event; with no subscribers nothing
        /// happens.
        /// </summary>
        public void OnDrugChanged(object sender, ParameterEventArgs args)
        {
            OnDrugChangedNotify?.Invoke(sender, args);
        }
        public void OnDrugListChanged(object sender, ParameterEventArgs args)
        {
            OnDrugListChangedNotify?.Invoke(sender, args);
        }
        public void OnTransferDrugChanged(object sender, TransferDrugEventArgs args)
        {
            OnTransferDrugNotify?.Invoke(sender, args);
        }

        public void OnContainerChanged(object sender, ParameterEventArgs args)
        {
            OnContainerChangedNotify?.Invoke(sender, args);
        }

        public void OnPhenomenon(object sender, DrugPhenomenonEventArgs args)
        {
            OnPhenomenonNotify?.Invoke(sender, args);
        }

        public void OnReaction(object sender, DrugReactionEventArgs args)
        {
            OnReactionNotify?.Invoke(sender, args);
        }

        public void OnException(object sender, ExceptionEventArgs args)
        {
            OnExceptionNotify?.Invoke(sender, args);
        }
        #endregion

        #region engine

        protected bool BindComponent()
        {
            // Any previous component is destroyed first, so the owner keeps at most one engine
            // container.
            UnbindComponent();

            EngineContainer = ChemistryEngineMgr.Instance.CreateContainerComponent();

            if (EngineContainer != null)
            {
                // OwnerID becomes the new component's ID, so it changes each time the owner is
                // bound again.
                ownerID = EngineContainer.ComponentID;
                return true;
            }
            // On failure EngineContainer stays null and ownerID keeps its earlier value.
            Logger.ErrorLog("{0} Create Engine Container Failed", Name);
            return false;
        }

        protected void UnbindComponent()
        {
            // Returns at once when nothing is bound, so calling it again has no effect.
            if (EngineContainer == null)
            {
                return;
            }

            ChemistryEngineMgr.Instance.DestroyComponent(EngineContainer);
            EngineContainer = null;
        }

  

        public void SetContainerSpeedRate(double speedRate)
        {
            // Without a component the rate is stored nowhere, and GetContainerSpeedRate then
            // reports 0.
            if (EngineContainer == null)
            {
                return;
            }
            EngineContainer.SpeedRate = speedRate;
        }

        public double GetContainerSpeedRate()
        {
            if (EngineContainer == null)
            {
                return 0;
            }
            return EngineContainer.SpeedRate;
        }
        #endregion


        #region  data operate

        public bool FullWithLiquid(int drugId)
        {
            // Queues two actions, the clear before the add; the add fills ContainerVolume with
            // liquid and passes no channel. The true result only means both actions were queued.
            AddContainerOperate(() => { operateProcessor?.ClearDrugs(); });
            AddContainerOperate(() => { operateProcessor?.AddDrug(null, drugId, ContainerVolume, PhysicalType.Liquid); });
            Logger.InfoLog("{0} Full With Liquid drugID:{1}", Name, drugId.ToString());
            return true;
        }
        public bool FullWithGas(int drugId)
        {
            // GetGasVolume is defined by the subclass. A value that is zero within
            // MathFormular.Approximate, or negative, refuses the fill and queues nothing.
            double volume = GetGasVolume();

            if (MathFormular.Approximate(volume, 0) || volume < 0)
            {
                return false;
            }
          
            AddContainerOperate(() => { operateProcessor?.ClearDrugs(); });
            AddContainerOperate(() => { operateProcessor?.AddDrug(null, drugId, volume, PhysicalType.Gas); });
            Logger.InfoLog("{0} Full With Gas drugID:{1}", Name, drugId.ToString());
            return true;
        }

        public void RemoveDrug(string artID)
        {
            // The log records the request, not its outcome, since the removal runs later from the
            // queue.
            AddContainerOperate(() => { operateProcessor?.RemoveDrug(artID); });
            Logger.InfoLog("Remove Drug {0}", artID);
        }

        public void ClearDrugs()
        {
            AddContainerOperate(() => { operateProcessor?.ClearDrugs(); });
            Logger.InfoLog("{0} Clear Drugs", Name);
        }


        public bool TransArtIdDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
        {
            ReactionOwner linkOwner = null;
            Channel toChannel = null;
            Channel channel = null;
            // CheckOwnerChannel resolves the source channel, the target owner and the target
            // channel; any failure returns false before anything is queued. The queued call moves
            // amount of the drug with this artID into toChannel of linkOwner.
            if (!CheckOwnerChannel(channelName, toOwnerID, toOwnerChannelName, ref channel, ref linkOwner, ref toChannel))
            {
                return false;
            }
            AddContainerOperate(() => { operateProcessor?.TransDrug(linkOwner, toChannel, artID, amount); });
            Logger.InfoLog("{0} Trans Drug To {1}! Amount:{2} ArtID:{3}", Name, linkOwner.name, amount.ToString(), artID);
            return true;
        }


        public void TransBlockDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID)
        {
            ReactionOwner linkOwner = null;
            Channel toChannel = null;
            Channel channel = null;
            // Resolves the channels the same way as TransArtIdDrug; the queued call moves the
            // block solid identified by artID, and a failed lookup just returns.
            if (!CheckOwnerChannel(channelName, toOwnerID, toOwnerChannelName, ref channel, ref linkOwner, ref toChannel))
            {
                return;
            }

            AddContainerOperate(() => { operateProcessor?.TransBlockSolid(linkOwner, toChannel, artID); });

            Logger.InfoLog("{0} Trans Block Drug To {1}! ArtID:{2}", Name, linkOwner.name, artID);
        }


        public void TransPhyTypeDrug(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int type)
        {
            ReactionOwner linkOwner = null;
            Channel toChannel = null;
            Channel channel = null;
            // Sends every physical type, solid included, through TransPhyTypeDrug, whereas
            // TransDrugByType sends solid amounts down the powder path.
            if (!CheckOwnerChannel(channelName, toOwnerID, toOwnerChannelName, ref channel, ref linkOwner, ref toChannel))
            {
                return;
            }

            AddContainerOperate(() => { operateProcessor?.TransPhyTypeDrug(linkOwner, toChannel, amount, (PhysicalType)type); });

            Logger.InfoLog("{0} Trans Drug To {1}! Amount:{2} PhysicalType:{3}", Name, linkOwner.name, amount.ToString(), ((PhysicalType)type).ToString());
        }


        public bool TransDrugByType(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int type)
        {
            ReactionOwner linkOwner = null;
            Channel toChannel = null;
            Channel channel = null;
            if (!CheckOwnerChannel(channelName, toOwnerID, toOwnerChannelName, ref channel, ref linkOwner, ref toChannel))
            {
                return false;
            }

            PhysicalType physicalType = (PhysicalType)type;

            // Solid amounts take the powder path. Liquid, gas and solution share the physical-type
            // transfer.
            switch (physicalType)
            {
                // Invalid is refused before anything is queued or logged.
                case PhysicalType.Invalid:
                    return false;

                case PhysicalType.Solid:
                    AddContainerOperate(() => { operateProcessor?.TransPowerSolid(linkOwner, toChannel, amount); });
                    break;

                case PhysicalType.Liquid:
                case PhysicalType.Gas:
                case PhysicalType.Solution:
                    AddContainerOperate(() => { operateProcessor?.TransPhyTypeDrug(linkOwner, toChannel, amount, physicalType); });
                    break;
            }
            Logger.InfoLog("{0} Trans Drug To {1}! Amount:{2} PhysicalType:{3}", Name, linkOwner.name, amount.ToString(), physicalType.ToString());
            return true;
        }

        public bool AddDrug(string channelName, int drugId, double amount, PhysicalType phyType)
        {
            // An unknown channel name returns false before anything is queued.
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddContainerOperate(() => { operateProcessor?.AddDrug(channel, drugId, amount, phyType); });
            Logger.InfoLog("{0}-{1} Add Drug {2}{3} drguID:{4}", name, channelName, amount.ToString(), DrugHelper.GetUnitType(phyType).ToString(), drugId.ToString()); 
            return true;
        }

        public bool AddDrug(string channelName, int drugId, double amount, int phyType)
        {
            // Same as the PhysicalType overload, with phyType cast from int.
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            PhysicalType physicalType = (PhysicalType)phyType;
            AddContainerOperate(() => { operateProcessor?.AddDrug(channel, drugId, amount, physicalType); });
            Logger.InfoLog("{0}-{1} Add Drug {2}{3} drguID:{4}", name, channelName, amount.ToString(), DrugHelper.GetUnitType(physicalType).ToString(), drugId.ToString());
            return true;
        }

        public bool TakeDrug(string channelName, string artID, double amount)
        {
            // The channel lookup gates the call; the queued take itself works by artID and amount.
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddContainerOperate(() => { operateProcessor?.TakeDrug(artID, amount); });
            Logger.InfoLog("{0} Take Drug Amount:{1} ArtID:{2}", name, amount.ToString(), artID);
            return true;
        }

        /// <summary>
        ///  直接取液体
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public IArtFutureData TakeLiquidDrug(double amount)
        {
            // The ArtFutureData is returned at once and handed to TakePhyTypeDrug only when the
            // queued action runs, so on return that action has not run yet.
            ArtFutureData artFutureData = new ArtFutureData();
            AddContainerOperate(() => { operateProcessor?.TakePhyTypeDrug( amount, PhysicalType.Liquid, artFutureData); });
            Logger.InfoLog("{0} Take {1}ml Liquid", name, amount.ToString());
            return artFutureData;
        }
        public bool AddDrug(string artID)
        {
            // Refuses empty IDs and IDs the engine container already holds; EngineContainer must
            // be bound here, because it is dereferenced without a check.
            if (string.IsNullOrEmpty(artID) || EngineContainer.ContainsComponent(artID))
            {
                return false;
            }
            AddContainerOperate(() => { operateProcessor?.AddDrug(artID); });
            Logger.InfoLog("{0} add ArtId:{1}", name, artID);
            return true;
        }

        private void AddContainerOperate(Action action)
        {
            // Every drug operation funnels through here; the action runs later on the manager's
            // queue, paired with the OwnerPara current at enqueue time.
            ChemistryContainerMgr.GetInstance().EnOwnerActionQueue(new OwnerActionQueue(action, OwnerPara));
        }

        protected bool CreateInternalChannels(ChannelData[] ChannelDatas)
        {
            // Null or empty input counts as success.
            if (ChannelDatas == null || ChannelDatas.Length == 0)
                return true;
            bool returnValue = true;
            foreach (ChannelData cd in ChannelDatas)
            {
                Channel channel = new Channel(this);
                // Stops at the first channel that SetChannelData rejects; channels added before it
                // stay registered.
                if (!channel.SetChannelData(cd))
                {
                    Logger.ErrorLog("{0} Config Error", Name);
                    returnValue = false;
                    break;
                }
                // Keyed by channel name, so a later channel with the same name replaces the
                // earlier one.
                internal_channels[channel.Name] = channel;
            }
            return returnValue;
        }


        public TransferContainer GetLinkContainer(Channel channel)
        {

            // For this owner's own channel, returns the linked TransferContainer only when the
            // link type is LinkContainer. For a channel owned by a TransferContainer, returns that
            // owner itself. Any other case gives null.
            if (channel.Owner == this)
            {
                //容器
                if (channel.Linkdata != null && LinkType.LinkContainer == channel.Linkdata.linkType)
                {
                    return channel.Linkdata.linkContainer;
                }
            }
            else if (channel.Owner is TransferContainer)
            {
                return channel.Owner as TransferContainer;
            }

            return null;
        }

        //Transfer data

        internal void CheckTransInData(Channel transInChannel, string newArtID)
        {
            // The drug ID is recorded through the subclass hook first, so the ID list is already
            // updated when the refresh and transfer-out check run.
            UpdateAddOwnerDrugID(transInChannel, newArtID);
            CheckTransInChannel(transInChannel);
        }

        internal void CheckTransInChannel(Channel transInChannel)
        {
            // Engine drug data and distribution are refreshed before CheckTransOutDrugs examines
            // the channel.
            drugProcessor?.UpdateEngineDrugData();
            drugProcessor?.UpdateDrugDistribution();
            transferProcessor?.CheckTransOutDrugs(transInChannel);
        }

        /// <summary>
        /// The base does nothing; TransferPipe uses this hook to order IDs by the end they entered
        /// through.
        /// </summary>
        internal virtual void UpdateAddOwnerDrugID(Channel channel, string ArtID)
        {
        }

        public void UpdateDeleteOwnerDrugID(string ArtID)
        {
            // Removes the first matching ID; an ID that is not present leaves the list unchanged.
            DrugIDList.Remove(ArtID);
        }

        public void UpdateSyneClearDrugs()
        {
            // Clears both the ID list and the processor's drug list; both need drugProcessor to be
            // set.
            DrugIDList.Clear();
            drugProcessor.DrugList.Clear();
        }


        /// <summary>
        /// 获取容器中特定名称和物理类型药物的体积 
        /// </summary>
        /// <param name="matName">物质名</param>
        /// <param name="phyType">物质所属物理类型</param>
        /// <returns>药物体积m^3</returns>
        public double GetArtifactVolume(string matName, int phyType)
        {
            // The key is matName followed by the PhysicalType name, so "Water" with Liquid becomes
            // "WaterLiquid". An int that names no PhysicalType makes Enum.GetName return null, and
            // the key is then just matName.
            return drugProcessor.GetArtifactVolume(matName + Enum.GetName(typeof(PhysicalType), phyType));
        }

        /// <summary>
        /// 获取容器中特定名称和物理类型药物的百分比
        /// </summary>
        /// <param name="matName">物质名</param>
        /// <param name="phyType">物质所属物理类型</param>
        /// <returns>药物体积百分比(小数)</returns>
        public double GetArtifactVolumePercent(string matName, int phyType)
        {
            // Uses the same key rule as GetArtifactVolume.
            return drugProcessor.GetArtifactVolumePercent(matName + Enum.GetName(typeof(PhysicalType), phyType));
        }




        /// <summary>
        /// 获取容器中特定名称药物的质量
        /// </summary>
        /// <param name="matName">物质名</param>
        /// <param name="phyType">物质所属物理类型</param>
        /// <returns>药物质量kg</returns>
        public double GetArtifactMass(string matName, int phyType)
        {
            return drugProcessor.GetArtifactMass(matName + Enum.GetName(typeof(PhysicalType), phyType)); ;
        }

        /// <summary>
        /// 获取容器中特定名称和物理类型药物的体积 
        /// </summary>
        /// <param name="matNamePhyType">物质名+物理类型</param>
        /// <returns>药物体积m^3</returns>
        public double GetArtifactVolume(string matNamePhyType)
        {
            // Takes the already combined name-plus-type key as it is.
            return drugProcessor.GetArtifactVolume(matNamePhyType);
        }

        /// <summary>
        /// 获取容器中特定名称和物理类型药物的百分比
        /// </summary>
        /// <param name="matNamePhyType">物质名+物理类型</param>
        /// <returns>药物体积百分比(小数)</returns>
        public double GetArtifactVolumePercent(string matNamePhyType)
        {
            return drugProcessor.GetArtifactVolumePercent(matNamePhyType);
        }
        /// <summary>
        /// 获取容器中特定名称药物的质量
        /// </summary>
        /// <param name="matNamePhyType">物质名+物理类型</param>
        /// <returns>药物质量kg</returns>
        public double GetArtifactMass(string matNamePhyType)
        {
            return drugProcessor.GetArtifactMass(matNamePhyType);
        }


        internal override void UpdateEngineData()
        {
            // Nothing updates until an engine component is bound. The order is fixed: heat, drug
            // data, drug distribution, then channel pressure.
            if (EngineContainer == null)
                return;
            heatProcessor?.UpdateEngineData();
            drugProcessor?.UpdateEngineDrugData();
            drugProcessor?.UpdateDrugDistribution();
            pressureProcessor?.UpdateChannelPressure();
        }

        /// <summary>
        /// Transfer and heat each run as a check step and an apply step, each delegated to its
        /// processor and skipped when that processor is null.
        /// </summary>
        internal override void TransferCheck()
        {
            transferProcessor?.TransferCheck();
        }

        internal override void TransferDrug()
        {
            transferProcessor?.TransferDrug();
        }

        internal override void HeatCheck()
        {
            heatProcessor?.TransferCheck();
        }
        internal override void TransferHeats()
        {
            heatProcessor?.TransferHeats();
        }

        #region Open
        public void SwitchHeatCheck(bool isCheck)
        {
            // Toggles the heat processor; on owners without one, such as TransferPipe, nothing
            // happens.
            heatProcessor?.SetActive(isCheck);
        }

        public void SwitchPressureCheck(bool isCheck)
        {
            // Pressure checking is switched on the transfer processor.
            transferProcessor?.SetActive(isCheck);
        }
 
        #endregion



        #region heat

        protected bool CreateHeatMedium(double absorbHeatRate)
        {
            // A rate that fails DataHelper.CheckAmount returns false and leaves any existing
            // medium in place.
            if (!DataHelper.CheckAmount(absorbHeatRate, false))
            {
                return false;
            }
            heatMedium = new HeatMedium(absorbHeatRate, this);
            return true;
        }


        internal bool UpdateHeatSource(double temperature, double releaseHeat)
        {
            if (heatMedium == null)
                return false;
            // Delegates to the medium and returns false when there is none.
            return heatMedium.UpdateHeatSource(temperature, releaseHeat);
        }

        internal bool RemoveHeatSource()
        {
            if (heatMedium == null)
                return false;
            return heatMedium.RemoveHeatSource();
        }

        internal bool LinkHeatContainer(ReactionOwner owner)
        {
            if (heatMedium == null)
                return false;
            // Links the other owner's medium into this one; the other owner's heatMedium may
            // itself be null.
            return heatMedium.AddHeatMedium(owner.heatMedium);
        }

        internal bool RemoveHeatContainer(ReactionOwner owner)
        {
            if (heatMedium == null)
                return false;
            return heatMedium.RemoveHeatMedium(owner.heatMedium);
        }
        protected void RemoveAllLinkHeatMedium()
        {
            if (heatMedium == null)
                return;
            // Drops every link held by this owner's medium; does nothing without a medium.
            heatMedium.RemoveAllLinkHeatMediums();
        }

        #endregion

        #region 查询



        /// <summary>
        /// Solution is judged by liquid volume and solid by mass. Invalid and unlisted types return
        /// false.
        /// </summary>
        public bool ContainsPhyType(int phyType)
        {
            // Each branch gives false while drugProcessor is null, and amounts must be strictly
            // positive to count.
            switch ((PhysicalType)(phyType))
            {
                case PhysicalType.Liquid:
                    return drugProcessor == null ? false : drugProcessor.LiquidVolume > 0;
                case PhysicalType.Solid:
                    return drugProcessor == null ? false : drugProcessor.SolidMass > 0;
                case PhysicalType.Gas:
                    return drugProcessor == null ? false : drugProcessor.GasVolume > 0;
                case PhysicalType.Solution:
                    return drugProcessor == null ? false : drugProcessor.LiquidVolume > 0;
                default:
                    return false;
            }
        }
        public bool ContainsDrug(string artID)
        {
            // False while unbound; otherwise the engine component decides by artID.
            return EngineContainer == null ? false : EngineContainer.ContainsComponent(artID);
        }

        public ContainerRecord GetContainerRecord()
        {
            // Needs both drugProcessor and EngineContainer, since both are dereferenced; the
            // record pairs the ID list with the engine's synchronously fetched artifact records.
            return new ContainerRecord(DrugIDList, EngineContainer.SyncGetArtifactRecords());

        }

        public void RecoverContainerRecord(ContainerRecord data)
        {
            // A null record is ignored. The ID list goes through the DrugIDList setter, and
            // artifacts are restored only when an engine component is bound.
            if(data==null)
                return;

            DrugIDList = data.drugIDs;
            EngineContainer?.RecoverArtifacts(data.artifacts);
        }


        #endregion
        public void SetContainerLightPower(double lightPower)
        {
            // Ignored without an engine component.
            if (EngineContainer == null)
            {
                return;
            }
            EngineContainer.LightPower = lightPower;
        }
        public void SwitchStirState(bool isStir)
        {
            // Ignored without an engine component.
            if (EngineContainer == null)
            {
                return;
            }
            EngineContainer.IsStir = isStir;
        }
        internal override void OnDestroy()
        {
            // Each processor is closed, which drops its owner reference, and then nulled, so
            // queued closures that read these fields do nothing.
            drugProcessor?.Close();
            drugProcessor = null;
            pressureProcessor?.Close();
            pressureProcessor = null;
            operateProcessor?.Close();
            operateProcessor = null;
            transferProcessor?.Close();
            transferProcessor = null;
            engineNotifyProcessor?.Close();
            engineNotifyProcessor = null;

            heatMedium = null;
            // The shared OwnerParameter is marked destroyed before this owner drops it, so queue
            // entries created with it still hold the marked object.
            OwnerPara.isDestroy = true;
            OwnerPara = null;

            // The engine component is destroyed last.
            UnbindComponent();
        }



        /// <summary>
        /// Subclasses create their processors here; the base creates none.
        /// </summary>
        protected virtual void CreateProcessor() { }
        #endregion

    }




}
