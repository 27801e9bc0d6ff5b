/*
 * Wraps one reaction-engine container as a scriptable component. It keeps a dictionary of artifact
 * components keyed by component id, relays the engine's notifications outward tagged with this
 * component's id, and exposes the engine environment's values. OnCreate must run first: it builds
 * the engine container, subscribes to its events and initialises reactions. Most operations come
 * as a pair. The plain form validates on the calling thread, updates the dictionary at once and
 * queues the engine call through RegisterAffair; the Sync form calls the engine directly. Engine
 * events such as New, Delete and Mixed then reconcile the dictionary with artifacts the engine
 * itself creates or removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Container;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Common;

using LitJson;

namespace RalvoRo.ChemistryEngine.Interface
{
	/// <summary>
	/// 容器组件类
	/// </summary>
	public class ContainerComponent : ChemistryComponentBase
	{
		/// <summary>
		/// 引擎容器实例
		/// </summary>
		private ReactionContainer engineContainer;

		/// <summary>
		/// 引擎容器实例属性
		/// </summary>
		internal ReactionContainer EngineContainer
		{
			get
			{
				// Null before OnCreate has run and again after OnRemove, because OnRemove sets the
				// field to null.
				return engineContainer;
			}
		}

        /// <summary>
        /// 组件类型，这里是容器类型
        /// </summary>
        public override ChemistryComponentType ComponentType
        {
            get
            {
                return ChemistryComponentType.Container;
            }
        }

		/// <summary>
		/// 创建回调中创建引擎
		/// </summary>
		/// <param name="componentId"></param>
		[GameBridge(true)]
		internal override void OnCreate(string componentId)
		{
			// Base setup runs first. The engine container is then handed the same componentId this
			// component was created with, so both sides use one id.
			base.OnCreate(componentId);

			this.engineContainer = new ReactionContainer();
			// Events are wired before InitReaction, so any notification the engine raises while it
			// initialises already reaches the handlers below.
			if (engineContainer != null)
			{
				engineContainer.OnCreate(componentId);

				//注册事件回调
				RegisterEngineEvents();

				//必要初始化
				InitReaction();
			}
		}

		/// <summary>
		/// 销毁前释放环境的相关操作，如去掉事件回调等
		/// </summary>
		[GameBridge(true)]
		internal override void OnRemove()
		{
			// Order matters here. ClearAllDrugs runs while engineContainer is still set, so each
			// removal can destroy its component and queue its engine-side removal. Only then are
			// the handlers detached and the engine container destroyed.
			base.OnRemove();

			//放空容器里面所有的物品
			ClearAllDrugs();

			if (engineContainer != null)
			{
				//反注册事件
				UnregisterEngineEvents();

				engineContainer.Destroy();
				engineContainer.StopReaction();//销毁的时候就关闭所有反应
				// After this, EngineContainer returns null and the null-guarded methods return
				// false or do nothing. The environment properties, ProcessorMask and
				// RegisterAffair dereference the field without a check, so they must not be used
				// after removal.
				engineContainer = null;
			}
		}

		/// <summary>
		/// 登记等待时间片处理事件
		/// </summary>
		[APIInfo(Name = "RegisterAffair", DisplayName = "RegisterAffair", Desc = "", Category = "Function", Remark = "在每25ms时间片中执行的用户自定义事件")]
		[GameBridge(true)]
		internal override bool RegisterAffair([GameBridgeArgument(Name = "affair", DisplayName = "用户事件", Desc = "用户自定义事件")] Action affair)
		{
			// A null affair is refused with false. Otherwise the result is whatever the engine
			// container's own RegisterAffair reports. Every asynchronous operation in this class
			// goes through this method, so it requires OnCreate to have run.
			if (affair == null)
			{
				return false;
			}

			return engineContainer.RegisterAffair(affair);
		}
				

		/// <summary>
		/// 反应状态回调事件
		/// </summary>
		public event EventHandler<ChemistryReactionEventArgs> OnReactionNotify;

		/// <summary>
		/// 反应物参与反应的数量事件
		/// </summary>
		public event EventHandler<ChemistryMatterReactAmountEventArgs> OnMatterReactAmountNotify;

		/// <summary>
		/// 物品变化状态回调事件
		/// </summary>
		public event EventHandler<ChemistryArtifactChangeEventArgs> OnArtifactChangeNotify;

		/// <summary>
		/// 现象回调事件
		/// </summary>
		public event EventHandler<ChemistryPhenomenonEventArgs> OnPhenomenonNotify;

		/// <summary>
		/// 异常事件，出现这些事件，说明物品信息可能有一定遗失
		/// </summary>
		public event EventHandler<ChemistryExceptionEventArgs> OnExceptionNotify;

		/// <summary>
		/// 现象变化回调
		/// </summary>
		/// <param name="notifyDatas"></param>
		private void OnPhenomenonChangedNotify(PhenomenonNotifyData[] notifyDatas)
		{
			// Empty or null batches are dropped, so subscribers never see an event without data.
			// The handler runs synchronously on the thread that raised the engine notification.
			// The new args carry ComponentID, so one subscriber can tell many containers apart.
			if (notifyDatas == null || notifyDatas.Length == 0)
			{
				return;
			}
			//抛事件给使用者端
			if (OnPhenomenonNotify != null)
			{
				OnPhenomenonNotify(this, new ChemistryPhenomenonEventArgs(ComponentID, notifyDatas));
			}
		}

		/// <summary>
		/// 反应状态变化
		/// </summary>
		/// <param name="notifyDatas"></param>
		private void OnReactionChangedNotify(ReactionNotifyData[] notifyDatas)
		{
			if (notifyDatas == null || notifyDatas.Length == 0)
			{
				return;
			}
			//抛事件给使用者端
			if (OnReactionNotify != null)
			{
				// Same relay pattern as the phenomenon handler. When nobody subscribes, the engine
				// data is simply discarded.
				OnReactionNotify(this, new ChemistryReactionEventArgs(ComponentID, notifyDatas));
			}
		}

		/// <summary>
		/// 反应物参与反应的数量
		/// </summary>
		/// <param name="notifyDatas"></param>
		private void OnMatterReactedAmountNotify(MatterReactAmountNotifyData[] notifyDatas)
		{
			if (notifyDatas == null || notifyDatas.Length == 0)
			{
				return;
			}
			//抛事件给使用者端
			if (OnMatterReactAmountNotify != null)
			{
				// Reports how much of each reactant took part, as supplied by the engine, wrapped
				// with this container's id.
				OnMatterReactAmountNotify(this, new ChemistryMatterReactAmountEventArgs(ComponentID, notifyDatas));
			}
		}

		/// <summary>
		/// 物品产生引擎级别的处理，这里只是更新组件容器，重建组件，确保物品完整性
		/// </summary>
		/// <param name="sender">触发事件的容器，此处是ReactionContainer</param>
		/// <param name="eventArgs">事件参数，只有ArtifactEventArgs，里面包含物品添加事件等</param>
		private void OnArtifactChanged(object sender, ArtifactEventArgs eventArgs)
		{
			// Without changeDesc there is no notifyType to switch on, so incomplete notifications
			// are ignored entirely.
			if (eventArgs == null || eventArgs.artifactData == null || eventArgs.artifactData.changeDesc == null)
			{
				return;
			}

			// Keeps artifactDict in step with the engine. New and TransIn create a component and
			// add it here. Mixed, Delete and Filterred remove the entry and destroy the component
			// through the manager. TakeOut and FilterOut only create a component under this
			// container's id without storing it in artifactDict. The remaining types change
			// nothing.
			switch (eventArgs.artifactData.changeDesc.notifyType)
			{
				//物品新产
				case ArtifactNotifyType.New:
					{
						if (eventArgs.engineArtifact == null)
						{
							return;
						}
						//生成组件
						ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.CreateArtifactComponent(this.ComponentID, eventArgs.engineArtifact);
						// AddArtifactComponent stamps ContainerID with this container's id. If the
						// id is already present, for example after AddDrug put it in the
						// dictionary first, the existing entry is kept and the new component is
						// not stored.
						AddArtifactComponent(artifactComp);
					}
					break;
				//物品转进来
				case ArtifactNotifyType.TransIn:
					{
						//生成组件
						ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.CreateArtifactComponent(this.ComponentID, eventArgs.engineArtifact);
						// An artifact arriving from another container gets a component in this
						// container, exactly as a newly produced one does.
						AddArtifactComponent(artifactComp);
					}
					break;
				//物品被调用
				case ArtifactNotifyType.TakeOut:
					{
						//生成组件
						ChemistryEngineMgr.Instance.CreateArtifactComponent(this.ComponentID, eventArgs.engineArtifact);
					}
					break;
				//物品被混合了（作为被混合物）
				case ArtifactNotifyType.Mixed:
					{
						//混合物本身会触发一次new事件，这里删除组件
						string artifactCompId = eventArgs.artifactData.artifactId;
						// The dictionary entry is removed first, which also clears its
						// ContainerID. DestroyComponent runs even when the id was not in this
						// dictionary.
						RemoveArtifactComponent(artifactCompId);
						//删除组件
						ChemistryEngineMgr.Instance.DestroyComponent(artifactCompId);
					}
					break;
				//物品被删除了
				case ArtifactNotifyType.Delete:
					{
						string artifactCompId = eventArgs.artifactData.artifactId;
						// Same sequence as Mixed: unlink from this container, then destroy the
						// component through the manager.
						RemoveArtifactComponent(artifactCompId);
						//删除组件
						ChemistryEngineMgr.Instance.DestroyComponent(artifactCompId);
					}
					break;
				//物品被过滤了
				case ArtifactNotifyType.Filterred:
					{
						string artifactCompId = eventArgs.artifactData.artifactId;
						// The filtered-away artifact's component leaves this container and is
						// destroyed.
						RemoveArtifactComponent(artifactCompId);
						//删除组件
						ChemistryEngineMgr.Instance.DestroyComponent(artifactCompId);
					}
					break;
				//物品过滤后产生的物品（剩余）
				case ArtifactNotifyType.FilterOut:
					{
						//生成组件
						ChemistryEngineMgr.Instance.CreateArtifactComponent(this.ComponentID, eventArgs.engineArtifact);
					}
					break;
				//物品转出去了、被拿走了、混合或反应后产生的物品，不做处理
				case ArtifactNotifyType.TransOut:
				case ArtifactNotifyType.TakeAway:
				case ArtifactNotifyType.Mix:
				case ArtifactNotifyType.React:
					// No dictionary change happens for these types. Entries are added or removed
					// only by the cases above or by this class's own operations.
					break;
			}
		}

		/// <summary>
		/// 物品变化状态回调事件，这里是自己内部使用，中转出去
		/// </summary>
		/// <param name="notifyDatas"></param>
		private void OnArtifactChangedNotify(ArtifactChangeNotifyData[] notifyDatas)
		{
            // Relays the engine's artifact-change batch outward. It is separate from
            // OnArtifactChanged, which keeps the dictionary in step and raises nothing.
            if (notifyDatas == null || notifyDatas.Length == 0)
            {
                return;
            }
            //抛事件给使用者端
            if (OnArtifactChangeNotify != null)
            {
                OnArtifactChangeNotify(this, new ChemistryArtifactChangeEventArgs(ComponentID, notifyDatas));
            }
		}

		/// <summary>
		/// 物品异常回调事件，这里是自己内部使用，中转出去
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void OnExceptionHappend(object sender, ChemistryExceptionEventArgs eventArgs)
		{
            //抛事件给使用者端
            if (OnExceptionNotify != null)
            {
                // Unlike the other relays, this passes the engine's args object through unchanged,
                // so its contents are whatever the engine set rather than a new args built with
                // ComponentID.
                OnExceptionNotify(this, eventArgs);
            }
		}

		/// <summary>
		/// 注册事件
		/// </summary>
		private void RegisterEngineEvents()
		{
			// Called once from OnCreate. Calling it again would add each handler a second time,
			// and every notification would then be delivered twice.
			if(engineContainer == null)
			{
				return;
			}
			engineContainer.OnArtifactEvent += OnArtifactChanged;
			engineContainer.OnReactionNotify += OnReactionChangedNotify;
			engineContainer.OnMatterReactAmountNotify += OnMatterReactedAmountNotify;
			engineContainer.OnArtifactChangeNotify += OnArtifactChangedNotify;
			// Value changes use a callback registration method instead of an event, so they are
			// detached with the matching UnRegister call below.
			engineContainer.RegisterValueChangedCallBack(OnContainerValueNotify);
			engineContainer.OnPhenomenonNotify += OnPhenomenonChangedNotify;
			engineContainer.OnExceptionNotify += this.OnExceptionHappend;
		}

		/// <summary>
		/// 反注册事件
		/// </summary>
		private void UnregisterEngineEvents()
		{
			if (engineContainer == null)
			{
				return;
			}
			// Each -= uses the same method group on this instance as the matching +=, which is
			// what lets delegate equality find and remove the subscription.
			engineContainer.OnArtifactEvent -= OnArtifactChanged;
			engineContainer.OnReactionNotify -= OnReactionChangedNotify;
			engineContainer.OnMatterReactAmountNotify -= OnMatterReactedAmountNotify;
			engineContainer.OnArtifactChangeNotify -= OnArtifactChangedNotify;
			engineContainer.UnRegisterValueChangedCallBack(OnContainerValueNotify);
			engineContainer.OnPhenomenonNotify -= OnPhenomenonChangedNotify;
			engineContainer.OnExceptionNotify -= this.OnExceptionHappend;
		}

		/// <summary>
		/// 容器属性值变化
		/// </summary>
		/// <param name="changedData"></param>
		private void OnContainerValueNotify(DataStruct[] changedData)
		{
			if (changedData == null || changedData.Length == 0)
			{
				return;
			}
			// Non-empty value changes are handed to RaiseValueChangedEvent, which is inherited, so
			// container values flow out through the base component's change mechanism.
			RaiseValueChangedEvent(changedData);
		}


        #region 操作

        /// <summary>
        /// 温度
        /// </summary>
        [GameBridge]
        public double Temperature
        {
            get
            {
                // Read-only here. Temperature changes only through the engine, for example via
                // TransferHeat. Like the other environment properties, this needs a live engine
                // container.
                return engineContainer.Environment.Temperature;
			}
        }

        /// <summary>
        /// 获取或设置压力
        /// </summary>
        [GameBridge]
		public double Pressure
		{
			get
			{
				return engineContainer.Environment.Pressure;
			}
			set
			{
				// Written straight to the engine environment with no range check, and on the
				// caller's thread rather than through an affair.
				engineContainer.Environment.Pressure = value;
			}
		}

        /// <summary>
        /// 获取或设置光照强度
        /// </summary>
        [GameBridge]
		public double LightPower
		{
			get
			{
				return engineContainer.Environment.LightPower;
			}
			set
			{
				// Set synchronously, like the other environment setters in this region; none of
				// them are queued.
				engineContainer.Environment.LightPower = value;
			}
		}

        /// <summary>
        /// 是否外接电源
        /// </summary>
        [GameBridge]
		public bool IsElectric
		{
			get
			{
				return engineContainer.Environment.IsElectric;
			}
			set
			{
				// Switches the external power state directly on the environment object.
				engineContainer.Environment.IsElectric = value;
			}
		}

        /// <summary>
        /// 获取或设置容器加热状态
        /// </summary>
        [GameBridge]
		public bool IsOnFire
		{
			get
			{
				return engineContainer.Environment.IsOnFire;
			}
			set
			{
				// Heating state goes straight to the environment. Any effect on the reaction
				// appears when the engine next processes it.
				engineContainer.Environment.IsOnFire = value;
			}
		}

        /// <summary>
        /// 获取或设置震荡状态
        /// </summary>
        [GameBridge]
		public bool IsShock
		{
			get
			{
				return engineContainer.Environment.IsShock;
			}
			set
			{
				engineContainer.Environment.IsShock = value;
			}
		}

        /// <summary>
        /// 获取或设置搅拌状态
        /// </summary>
        [GameBridge]
		public bool IsStir
		{
			get
			{
				return engineContainer.Environment.IsStir;
			}
			set
			{
				engineContainer.Environment.IsStir = value;
			}
		}

        /// <summary>
        /// 获取或设置照射状态
        /// </summary>
        [GameBridge]
		public bool IsBeamLight
		{
			get
			{
				return engineContainer.Environment.IsBeamLight;
			}
			set
			{
				engineContainer.Environment.IsBeamLight = value;
			}
		}

        /// <summary>
        /// 纯容器热量，不含内部物品
        /// </summary>
        [GameBridge]
		public double PureHeatAmount
		{
			get
			{
				// Covers only the container's own heat; the contents are accounted for by
				// SpecHeatCoefficient below.
				return engineContainer.Environment.PureHeatAmount;
			}
		}

        /// <summary>
        /// 内部物品的比热系数与总质量之积
        /// </summary>
        [GameBridge]
		public double SpecHeatCoefficient
		{
			get
			{
				// The coefficient is multiplied by the total mass at every read. For example, a
				// coefficient of 4.18 and a total mass of 200 give 836.
				return engineContainer.Collector.SpecHeatCoefficient * engineContainer.Collector.ArtifactTotalMass;
			}
		}

        /// <summary>
        /// 关联容器
        /// </summary>
        internal IContainer ConnectContainer
        {
            // Both directions go straight to the engine environment, so the linked container is
            // held there, not in this component.
            get { return engineContainer.Environment.ConnectContainer; }
            set { engineContainer.Environment.ConnectContainer = value; }
        }

        /// <summary>
        /// 获取容器内物品数量
        /// </summary>
        [GameBridge]
        public int ArtifactCount
        {
            get
            {
                // Counts dictionary entries. After the asynchronous AddDrug, this already includes
                // an artifact the engine has not yet received, so it can differ from the engine's
                // own list.
                return artifactDict.Count;
            }
        }

        /// <summary>
        /// 容器内是否包含指定药品
        /// </summary>
        /// <param name="artifactCompId">药品的组件ID</param>
        [GameBridge]
        public bool ContainsComponent([GameBridgeArgument(Name = "artifactCompId", DisplayName = "物质组件ID", Desc = "物质组件ID")]string artifactCompId)
        {
            // Looks only at this component's dictionary. A null id makes Dictionary.ContainsKey
            // throw ArgumentNullException.
            return artifactDict.ContainsKey(artifactCompId);
        }

        /// <summary>
        /// 获取容器内所有物品信息
        /// </summary>
        [GameBridge]
        public List<ChemArtifactInfo> GetArtifactInfos()
        {
            // Reads the engine collector's info list rather than artifactDict, so it reflects the
            // engine's view of the contents.
            return engineContainer.Collector.AllArtifactInfos;
        }

        /// <summary>
        /// 获取容器内指定相态的物品信息
        /// </summary>
        /// <param name="phyType"></param>
        [GameBridge]
        public List<ChemArtifactInfo> GetArtifactInfos([GameBridgeArgument(Name= "phyType", DisplayName = "相态", Desc = "只使用Liquid、Solid、Gas")]PhysicalType phyType)
        {
            // A new list is built on every call, holding the entries whose PhyType equals phyType
            // in collector order. For example, asking for Liquid over three entries of Solid,
            // Liquid and Liquid returns the two liquid entries.
            List<ChemArtifactInfo> infos = new List<ChemArtifactInfo>();
            List<ChemArtifactInfo> allInfos = GetArtifactInfos();
            for (int i = 0; i < allInfos.Count; i++)
            {
                if (allInfos[i].PhyType == phyType)
                {
                    infos.Add(allInfos[i]);
                }
            }
            return infos;
        }

        /// <summary>
        /// 初始化反应必备数据
        /// </summary>
        [GameBridge(true)]
        private void InitReaction()
        {
            if (engineContainer != null)
            {
                // Only OnCreate calls this, right after the events are wired.
                engineContainer.InitReaction();
            }
        }

        /// <summary>
        /// 开始反应
        /// </summary>
        [GameBridge]
        public void StartReaction()
		{
			if(engineContainer != null)
			{
				Logger.LogInfo("[Container] start reaction.");
				// Starts the reaction at once on the calling thread, not through the affair queue.
				engineContainer.StartReaction();
			}
		}

        /// <summary>
        /// 停止反应
        /// </summary>
        [GameBridge]
		public void StopReaction()
		{
			Logger.LogInfo("[Container] Stop reaction.");
			if (engineContainer != null)
			{
				// Stopping is also immediate. The log line is written even when there is no engine
				// container.
				engineContainer.StopReaction();
			}
		}

        /// <summary>
        /// 反应速率
        /// </summary>
        [GameBridge]
		public double SpeedRate
		{
			get
			{
				// Reads 0 when there is no engine container, so callers cannot tell "no container"
				// from a real rate by this value alone.
				return engineContainer != null ? engineContainer.SpeedRate : 0;
			}
			set
			{
				if(engineContainer != null)
				{
					// Clamps the value into the range 0.01 to 10. For example, 0 becomes 0.01, 25
					// becomes 10 and 2.5 stays 2.5. Without an engine container the value is
					// dropped silently.
					double speedRate = Math.Min(10, Math.Max(0.01, value)); 
                    engineContainer.SpeedRate = speedRate;
				}
			}
		}

		/// <summary>
		/// 添加药品
		/// </summary>
		/// <param name="drugId">药品配置ID</param>
		/// <param name="amount">数量</param>
		/// <param name="unitType">数量单位</param>
        [GameBridge]
        public ArtifactComponent AddDrug(
            [GameBridgeArgument(Name = "drugId", DisplayName = "物质ID(整数)", Desc = "指向一个物质组件的索引值")] int drugId,
            [GameBridgeArgument(Name = "amount", DisplayName = "数量(非负值)", Desc = "数量的大小")] double amount,
            [GameBridgeArgument(Name = "unitType", DisplayName = "数量单位", Desc = "数量的单位")] ArtifactUnitType unitType)
        {
            //新建组件
            ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.CreateArtifactComponent(drugId, amount, unitType);
            // The manager builds a fresh component from the configuration id. AddArtifact puts it
            // in the dictionary now and queues the engine-side add. The returned component
            // therefore exists before the engine holds its artifact.
            if (artifactComp != null)
            {
                AddArtifact(artifactComp);
                return artifactComp;
            }
            return null;
        }

        /// <summary>
        /// 添加药品
        /// </summary>
        /// <param name="drugId">药品配置ID</param>
        /// <param name="amount">数量</param>
        /// <param name="unitType">数量单位</param>
        [GameBridge(true)]
        internal ArtifactComponent SyncAddDrug(
            [GameBridgeArgument(Name = "drugId", DisplayName = "物质ID(整数)", Desc = "指向一个物质组件的索引值")] int drugId,
            [GameBridgeArgument(Name = "amount", DisplayName = "数量(非负值)", Desc = "数量的大小")] double amount,
            [GameBridgeArgument(Name = "unitType", DisplayName = "数量单位", Desc = "数量的单位")] ArtifactUnitType unitType)
        {
            //新建组件
            ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.CreateArtifactComponent(drugId, amount, unitType);
            if (artifactComp != null)
            {
                // Same as AddDrug, except the engine-side add happens before this method returns.
                AddArtifact(artifactComp, true);
                return artifactComp;
            }
            return null;
        }

		/// <summary>
		/// 添加药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		[GameBridge]
		public bool AddDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")]string artifactCompId)
		{
			// Attaches an existing component by its id. The id must be non-empty and not already
			// in this container. If the component belongs to no container it is simply added;
			// otherwise MoveArtifact first takes it out of its current owner. False is returned
			// when the id does not resolve to an ArtifactComponent.
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//添加的药品不能在当前容器中
			if (artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}

			ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.GetComponentById(artifactCompId) as ArtifactComponent;
			if (artifactComp != null)
			{
				//如果药品没有处于任何容器内，则间接调用AddArtifact
				if (string.IsNullOrEmpty(artifactComp.ContainerID))
				{
                    return AddArtifact(artifactComp);
				}
				//药品在某个容器中，则调用MoveArtifact
				else
				{
                    return MoveArtifact(artifactComp);
				}
			}

			return false;
		}

		/// <summary>
		/// 添加药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		[GameBridge(true)]
		internal bool SyncAddDrug(string artifactCompId)
		{
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//添加的药品不能在当前容器中
			if (artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}

			ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.GetComponentById(artifactCompId) as ArtifactComponent;
			if (artifactComp != null)
			{
				//如果药品没有处于任何容器内，则间接调用AddArtifact
				if (string.IsNullOrEmpty(artifactComp.ContainerID))
				{
					// The sync flag is passed to both paths, so the owner's shift-out and this
					// container's add or shift-in all run immediately.
					return AddArtifact(artifactComp, true);
				}
				//药品在某个容器中，则调用MoveArtifact
				else
				{
					return MoveArtifact(artifactComp, true);
				}
			}

			return false;
		}
		/// <summary>
		/// 移除药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		[GameBridge(Remark = "移除药品")]
		public bool RemoveDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId)
		{
			// The dictionary entry is removed first; if the id is not in this container, nothing
			// else happens and false is returned. The component is destroyed next, and only the
			// engine-side removal is deferred.
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//移除药品，如果没移除成功则返回false
			if (!RemoveArtifactComponent(artifactCompId))
			{
				return false;
			}

			//销毁组件
			ChemistryEngineMgr.Instance.DestroyComponent(artifactCompId);

			//异步操作
			ReactionContainer tmpContainer = engineContainer;
			if (tmpContainer != null)
			{
				RegisterAffair(() =>
				{
					tmpContainer.RemoveArtifact(artifactCompId);
				});
			}
			return true;
		}

		/// <summary>
		/// 移除药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		[GameBridge(Remark = "移除药品", IsSync = true)]
        public bool SyncRemoveDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId)
		{
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//移除药品，如果没移除成功则返回false
			if (!RemoveArtifactComponent(artifactCompId))
			{
				return false;
			}

			//销毁组件
			ChemistryEngineMgr.Instance.DestroyComponent(artifactCompId);

			//同步操作
			ReactionContainer tmpContainer = engineContainer;
			if (tmpContainer != null)
			{
				// By the time the engine is asked, the dictionary entry and the component are
				// already gone. The return value reflects only the engine's removal.
				return tmpContainer.RemoveArtifact(artifactCompId) == ReturnCode.Success ? true:false;
			}
			return false;
		}
			
		/// <summary>
		/// 取出药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		/// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "取出药品", Remark = "取出药品")]
		public bool TakeDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId)
		{
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//不是本地容器内药品返回
			if (!artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}

			// Only the engine-side shift-out is requested, and it is queued. This method leaves
			// artifactDict unchanged.
			ShiftOutArtifact(artifactCompId);

			return true;
		}
		/// <summary>
		/// 取出药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		/// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "取出药品", Remark = "取出药品", IsSync = true)]
        public bool SyncTakeDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId)
		{
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//不是本地容器内药品返回
			if (!artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}

			// The sync variant performs the engine shift-out immediately. Its result is not
			// reported; true means the id was in this container.
			ShiftOutArtifact(artifactCompId, true);

			return true;
		}

		/// <summary>
		/// 取出药品
		/// </summary>
		/// <param name="artifactCompId">药品的组件ID</param>
		/// <param name="amount">药品数量，传入<=0的值会自动转化为剩余所有</param>
		/// <param name="unitType">药品数量类型</param>
		/// <param name="guarantee">药品安全值</param>
		/// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "取出药品", Remark = "取出药品")]
		public bool TakeDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId,
                            [GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量，传入<=0的值会自动转化为剩余所有")] double amount,
                            [GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                            [GameBridgeArgument(Name = "guarantee", DisplayName = "药品安全值", Desc = "药品安全值")] double guarantee = 0)
		{
			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//不是本地容器内药品返回
			if (!artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}

			//检查剩余可用质量，不足则返回
			//考虑到玩家的选择，选择数量检查放这里进行
			if (!ReactionContainer.CheckAmount(artifactDict[artifactCompId].EngineArtifact, amount, unitType))
			{
				return false;
			}

			//异步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
				// True here means validation passed. The take itself happens later inside the
				// affair, and its outcome is not returned to the caller.
				RegisterAffair(() =>
				{
					// An empty new id is passed. The overload below passes a fresh GUID instead,
					// so the caller learns the new artifact's id before it exists.
					tmpContainer.TakeArtifact(artifactCompId, amount, unitType, guarantee, "");
				});
			}
			return true;
		}
        /// <summary>
        /// 取出药品
        /// </summary>
        /// <param name="artifactCompId">药品的组件ID</param>
        /// <param name="amount">药品数量，传入<=0的值会自动转化为剩余所有</param>
        /// <param name="unitType">药品数量类型</param>
        /// <param name="guarantee">药品安全值</param>
        /// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "取出药品", Remark = "取出药品")]
        public bool TakeDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId,
                            [GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量，传入<=0的值会自动转化为剩余所有")] double amount,
                            [GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                            [GameBridgeArgument(Name = "newArtID", DisplayName = "新物品ID", Desc = "新物质ID")] out string newArtID,
                            [GameBridgeArgument(Name = "guarantee", DisplayName = "药品安全值", Desc = "药品安全值")] double guarantee = 0)
        {
            // Out parameters must be assigned on every return path, so the empty string is set
            // before any early return.
            newArtID = string.Empty;
            if (string.IsNullOrEmpty(artifactCompId))
            {
                return false;
            }

            //不是本地容器内药品返回
            if (!artifactDict.ContainsKey(artifactCompId))
            {
                return false;
            }

            //检查剩余可用质量，不足则返回
            //考虑到玩家的选择，选择数量检查放这里进行
            if (!ReactionContainer.CheckAmount(artifactDict[artifactCompId].EngineArtifact, amount, unitType))
            {
                return false;
            }

            //异步操作
            ReactionContainer tmpContainer = engineContainer;
            if (engineContainer != null)
            {
                // One GUID string goes both to the out parameter and to a local. The lambda
                // captures the local because C# does not allow lambdas to capture out parameters.
                string artID = newArtID = System.Guid.NewGuid().ToString();
                RegisterAffair(() =>
                {
                    tmpContainer.TakeArtifact(artifactCompId, amount, unitType, guarantee, artID);
                });
                return true;
            }
            return false;
        }
        /// <summary>
        /// 取出药品
        /// </summary>
        /// <param name="artifactCompId">药品的组件ID</param>
        /// <param name="amount">药品数量，传入<=0的值会自动转化为剩余所有</param>
        /// <param name="unitType">药品数量类型</param>
        /// <param name="guarantee">药品安全值</param>
        /// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "取出药品", Remark = "取出药品", IsSync = true)]
		internal bool SyncTakeDrug([GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId,
							[GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量，传入<=0的值会自动转化为剩余所有")] double amount,
							[GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                            [GameBridgeArgument(Name = "newArtID", DisplayName = "新物品ID", Desc = "新物质ID")] out string newArtID,
                            [GameBridgeArgument(Name = "guarantee", DisplayName = "药品安全值", Desc = "药品安全值")]double guarantee = 0)
		{
            newArtID = string.Empty;
            if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//不是本地容器内药品返回
			if (!artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}

			//检查剩余可用质量，不足则返回
			//考虑到玩家的选择，选择数量检查放这里进行
			if (!ReactionContainer.CheckAmount(artifactDict[artifactCompId].EngineArtifact, amount, unitType))
			{
				return false;
			}

			//同步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
                string artID = newArtID = System.Guid.NewGuid().ToString();
                // The engine's return code is not examined, so true means the take was performed,
                // not that it succeeded.
                tmpContainer.TakeArtifact(artifactCompId, amount, unitType, guarantee, artID);
                return true;
			}
			return false;
		}

        /// <summary>
        /// 生成新物品
        /// </summary>
        [GameBridge(ReturnDesc = "生成新物品", Remark = "", IsSync = true)]
        internal bool SyncTakeDrug([GameBridgeArgument(Name = "physical", DisplayName = "物品状态", Desc = "固态、液态或气态")] PhysicalType physical,
                                [GameBridgeArgument(Name = "shape", DisplayName = "物品形态", Desc = "固态(粉末，烟雾)、液态、气态只能是细烟雾、正常烟雾、薄雾和浓雾")] ShapeType shape,
                                [GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量")] double amount,
                                [GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                                [GameBridgeArgument(Name = "newArtID", DisplayName = "新物品ID", Desc = "新物质ID")] out string newArtID
            )
        {
            newArtID = string.Empty;
            // Creates a new artifact from a phase, shape and amount instead of from an existing
            // drug. The amount must be finite and positive, so 0, -1, NaN and infinity are all
            // rejected.
            if (amount <= 0 || double.IsInfinity(amount) || double.IsNaN(amount))
            {
                return false;
            }        

            if (physical == PhysicalType.Invalid)
            {
                return false;
            }
            // Solids are accepted only as Powder or Smog. Liquid and Gas pass with any shape here,
            // leaving any further shape check to the engine.
            if (physical == PhysicalType.Solid 
                && (shape != ShapeType.Powder && shape != ShapeType.Smog))
            {
                return false;
            }

            //同步操作
            ReactionContainer tmpContainer = engineContainer;
            if (engineContainer != null)
            {
                string artID = newArtID = System.Guid.NewGuid().ToString();
                // Unlike the take overloads above, this one returns the engine's own result as a
                // bool.
                return tmpContainer.TakeArtifact(physical, shape, amount, unitType, artID) == ReturnCode.Success ? true : false;
            }
            return false;
        }

        /// <summary>
        /// 转移药品
        /// </summary>
        /// <param name="containerCompId">目标容器的标识ID</param>
        /// <param name="artifactCompId">物质组件标识ID</param>
        /// <param name="amount">转移数量</param>
        /// <param name="unitType">数量单位</param>
		/// <param name="guarantee">药品安全值</param>
		/// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "转移药品", Remark = "转移药品")]
        public bool TransDrug([GameBridgeArgument(Name = "containerCompId", DisplayName = "容器的组件ID",  Desc = "容器的组件ID")] string containerCompId,
                              [GameBridgeArgument(Name = "artifactCompId", DisplayName = "物质的组件ID",  Desc = "物质的组件ID")] string artifactCompId,
                              [GameBridgeArgument(Name = "amount",         DisplayName = "转移数量",    Desc = "药品数量 ")] double amount,
                              [GameBridgeArgument(Name = "unitType",       DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                              [GameBridgeArgument(Name = "guarantee",      DisplayName = "药品安全值",   Desc = "药品安全值")] double guarantee = 0)
		{
			// Checks run in this order: target id present and not this container, artifact held
			// here, amount available, and target resolving to a ContainerComponent. Only after all
			// of them is the transfer queued.
			if (string.IsNullOrEmpty(containerCompId))
			{
				return false;
			}
			// A container cannot transfer to itself, so self-transfers are refused before any
			// lookup.
			if (containerCompId == ComponentID)
			{
				return false;
			}

			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//不是本地容器内药品返回
			if (!artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}


			//检查剩余可用质量，不足则返回
			//考虑到玩家的选择，选择数量检查放这里进行
			if (!ReactionContainer.CheckAmount(artifactDict[artifactCompId].EngineArtifact, amount, unitType))
			{
				return false;
			}

			ChemistryComponentBase compBase = ChemistryEngineMgr.Instance.GetComponentById(containerCompId);
			if (compBase == null)
			{
				return false;
			}
			ContainerComponent dstContainer = compBase as ContainerComponent;
			if (dstContainer == null)
			{
				return false;
			}

			//异步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
				RegisterAffair(() =>
				{
					// The lambda reads dstContainer's engine container when the affair runs, not
					// when it is queued, while the source is fixed by tmpContainer.
					tmpContainer.TransArtifact(dstContainer.engineContainer, artifactCompId, amount, unitType, guarantee, "");
				});
			}
			return true;
		}
        /// <summary>
        /// 转移药品
        /// </summary>
        /// <param name="containerCompId">目标容器的标识ID</param>
        /// <param name="artifactCompId">物质组件标识ID</param>
        /// <param name="amount">转移数量</param>
        /// <param name="unitType">数量单位</param>
        /// <param name="guarantee">药品安全值</param>
        /// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "转移药品", Remark = "转移药品")]
        public bool TransDrug([GameBridgeArgument(Name = "containerCompId", DisplayName = "容器的组件ID", Desc = "容器的组件ID")] string containerCompId,
                              [GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId,
                              [GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量")] double amount,
                              [GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                              [GameBridgeArgument(Name = "newArtID", DisplayName = "新物品ID", Desc = "新物质ID")] out string newArtID,
                              [GameBridgeArgument(Name = "guarantee", DisplayName = "药品安全值", Desc = "药品安全值")] double guarantee = 0)
        {
            newArtID = string.Empty;
            if (string.IsNullOrEmpty(containerCompId))
            {
                return false;
            }
            if (containerCompId == ComponentID)
            {
                return false;
            }

            if (string.IsNullOrEmpty(artifactCompId))
            {
                return false;
            }

            //不是本地容器内药品返回
            if (!artifactDict.ContainsKey(artifactCompId))
            {
                return false;
            }


            //检查剩余可用质量，不足则返回
            //考虑到玩家的选择，选择数量检查放这里进行
            if (!ReactionContainer.CheckAmount(artifactDict[artifactCompId].EngineArtifact, amount, unitType))
            {
                return false;
            }

            ChemistryComponentBase compBase = ChemistryEngineMgr.Instance.GetComponentById(containerCompId);
            if (compBase == null)
            {
                return false;
            }
            ContainerComponent dstContainer = compBase as ContainerComponent;
            if (dstContainer == null)
            {
                return false;
            }

            //异步操作
            ReactionContainer tmpContainer = engineContainer;
            if (engineContainer != null)
            {
                // As in TakeDrug, the GUID is handed out now and the transfer is queued. The
                // caller can then track the new artifact by this id once the engine has created
                // it.
                string artID = newArtID = System.Guid.NewGuid().ToString();
                RegisterAffair(() =>
                {
                    tmpContainer.TransArtifact(dstContainer.engineContainer, artifactCompId, amount, unitType, guarantee, artID);
                });
                return true;
            }
            return false;
        }
        /// <summary>
        /// 转移药品
        /// </summary>
        /// <param name="containerCompId">目标容器的标识ID</param>
        /// <param name="artifactCompId">物质组件标识ID</param>
        /// <param name="amount">转移数量</param>
        /// <param name="unitType">数量单位</param>
        /// <param name="guarantee">药品安全值</param>
        /// <returns>成功返回true</returns>
		[GameBridge(ReturnDesc = "转移药品", Remark = "转移药品", IsSync = true)]
		internal bool SyncTransDrug([GameBridgeArgument(Name = "containerCompId", DisplayName = "容器的组件ID", Desc = "容器的组件ID")] string containerCompId,
							  [GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId,
							  [GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量")] double amount,
							  [GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                              [GameBridgeArgument(Name = "newArtID", DisplayName = "新物品ID", Desc = "新物质ID")] out string newArtID,
                              [GameBridgeArgument(Name = "guarantee", DisplayName = "药品安全值", Desc = "药品安全值")] double guarantee = 0)
		{
            newArtID = string.Empty;
            if (string.IsNullOrEmpty(containerCompId))
			{
				return false;
			}
			if (containerCompId == ComponentID)
			{
				return false;
			}

			if (string.IsNullOrEmpty(artifactCompId))
			{
				return false;
			}

			//不是本地容器内药品返回
			if (!artifactDict.ContainsKey(artifactCompId))
			{
				return false;
			}
			

			//检查剩余可用质量，不足则返回
			//考虑到玩家的选择，选择数量检查放这里进行
			if (!ReactionContainer.CheckAmount(artifactDict[artifactCompId].EngineArtifact, amount, unitType))
			{
				return false;
			}

			ChemistryComponentBase compBase = ChemistryEngineMgr.Instance.GetComponentById(containerCompId);
			if(compBase == null)
			{
				return false;
			}
			ContainerComponent dstContainer = compBase as ContainerComponent;
			if (dstContainer == null)
			{
				return false;
			}

			//同步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
                string artID = newArtID = System.Guid.NewGuid().ToString();
                // The transfer runs immediately and its ReturnCode decides the result, after the
                // same validation as the queued overloads.
                return tmpContainer.TransArtifact(dstContainer.engineContainer, artifactCompId, amount, unitType, guarantee, artID) == ReturnCode.Success ? true:false;
			}
			return false;
		}

        /// <summary>
        /// 转移药品，转移所有剩余数量
        /// </summary>
        /// <param name="containerCompId">目标容器的标识ID</param>
        /// <param name="artifactCompId">物质组件标识ID</param>
        [GameBridge(ReturnDesc = "转移药品", Remark = "转移药品", IsSync = true)]
        internal bool SyncTransDrug([GameBridgeArgument(Name = "containerCompId", DisplayName = "容器的组件ID", Desc = "容器的组件ID")] string containerCompId,
                              [GameBridgeArgument(Name = "artifactCompId", DisplayName = "药品的组件ID", Desc = "药品的组件ID")] string artifactCompId)
        {
            if (string.IsNullOrEmpty(containerCompId))
            {
                return false;
            }
            if (containerCompId == ComponentID)
            {
                return false;
            }

            if (string.IsNullOrEmpty(artifactCompId))
            {
                return false;
            }

            //不是本地容器内药品返回
            if (!artifactDict.ContainsKey(artifactCompId))
            {
                return false;
            }


            ChemistryComponentBase compBase = ChemistryEngineMgr.Instance.GetComponentById(containerCompId);
            if (compBase == null)
            {
                return false;
            }
            ContainerComponent dstContainer = compBase as ContainerComponent;
            if (dstContainer == null)
            {
                return false;
            }

            //同步操作
            ReactionContainer tmpContainer = engineContainer;
            if (engineContainer != null)
            {
                // Transfers the whole tracked mass in grams with a guarantee of 0, and passes the
                // component's own id as the new id, so the artifact keeps its id in the
                // destination. For example, a component of 12.5 g moves as 12.5 g. CheckAmount is
                // skipped and the engine result is not examined.
                ArtifactComponent artiComp = artifactDict[artifactCompId];
                
                tmpContainer.TransArtifact(dstContainer.engineContainer, artifactCompId, artiComp.Mass, ArtifactUnitType.g, 0, artiComp.ComponentID);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 转移药品
        /// </summary>
        /// <param name="containerCompId">目标容器的标识ID</param>
        [GameBridge(ReturnDesc = "转移药品", Remark = "转移药品", IsSync = true)]
        internal bool SyncTransDrug([GameBridgeArgument(Name = "containerCompId", DisplayName = "容器的组件ID", Desc = "容器的组件ID")] string containerCompId,
                                    [GameBridgeArgument(Name = "physical", DisplayName = "物品状态", Desc = "固态、液态或气态")] PhysicalType physical,
                                    [GameBridgeArgument(Name = "shape", DisplayName = "物品形态", Desc = "固态(粉末，烟雾)、液态、气态只能是细烟雾、正常烟雾、薄雾和浓雾")] ShapeType shape,
                                    [GameBridgeArgument(Name = "amount", DisplayName = "药品数量", Desc = "药品数量")] double amount,
                                    [GameBridgeArgument(Name = "unitType", DisplayName = "药品数量类型", Desc = "药品数量类型")] ArtifactUnitType unitType,
                                    [GameBridgeArgument(Name = "newArtID", DisplayName = "新物品ID", Desc = "新物质ID")] out string newArtID
            )
        {
            newArtID = string.Empty;
            if (string.IsNullOrEmpty(containerCompId))
            {
                return false;
            }

            // This creates and sends a new artifact from a phase, shape and amount, using the same
            // amount and shape rules as the generating SyncTakeDrug above.
            if (amount <= 0 || double.IsInfinity(amount) || double.IsNaN(amount))
            {
                return false;
            }

            if (physical == PhysicalType.Invalid)
            {
                return false;
            }
            if (physical == PhysicalType.Solid 
                && (shape != ShapeType.Powder && shape != ShapeType.Smog))
            {
                return false;
            }

            // A single as-cast covers both an unknown id and an id that names some other component
            // type; both return false.
            ContainerComponent dstContainer = ChemistryEngineMgr.Instance.GetComponentById(containerCompId) as ContainerComponent;
            if (dstContainer == null)
            {
                return false;
            }

            //同步操作
            ReactionContainer tmpContainer = engineContainer;
            if (engineContainer != null)
            {
                string artID = newArtID = System.Guid.NewGuid().ToString();
                return tmpContainer.TransArtifact(dstContainer.engineContainer, physical, shape, amount, unitType, artID) == ReturnCode.Success ? true : false;
            }
            return false;
        }

        /// <summary>
        /// 回复物品
        /// </summary>
        /// <param name="artifactsRecords">物品列表的记录</param>
        [GameBridge(Remark = "回复物品", IsSync = false)]
        public void RecoverArtifacts([GameBridgeArgument(Name = "artifactRecords", DisplayName = "物品记录列表", Desc = "物品记录列表")] List<ChemArtifactRecord> artifactsRecords)
        {
            // The whole list is logged as JSON before any record is restored. Each record is
            // recovered on its own, and a failed record is skipped without stopping the rest. The
            // list itself must not be null.
            Logger.LogInfo("---------RecoverArtifacts:{0}", JsonMapper.ToJson(artifactsRecords));
            foreach (ChemArtifactRecord artifactRecord in artifactsRecords)
            {
                RecoverArtifact(artifactRecord);
            }
        }

        /// <summary>
        /// 回复物品
        /// </summary>
        /// <param name="artifactRecord">物品记录</param>
        private bool RecoverArtifact(ChemArtifactRecord artifactRecord)
        {
            Logger.LogInfo("---------RecoverArtifact:{0}", JsonMapper.ToJson(artifactRecord));
            // The manager rebuilds the component from the record. AddArtifact runs whether or not
            // EngineArtifact was restored; the log line only reports which case occurred.
            ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.RecoverArtifactComponent(artifactRecord);
            if (artifactComp != null)
            {
                if(artifactComp.EngineArtifact != null)
                {
                    Logger.LogInfo("---------RecoverArtifact success");
                }
                return AddArtifact(artifactComp);
            }
            Logger.LogInfo("---------RecoverArtifact failed");
            return false;
        }

        /// <summary>
        /// 回复物品
        /// </summary>
        /// <param name="artifactsRecords">物品列表的记录</param>
        [GameBridge(IsSync =true)]
        public void SyncRecoverArtifacts([GameBridgeArgument(Name = "artifactRecords", DisplayName = "物品记录列表", Desc = "物品记录列表")] List<ChemArtifactRecord> artifactsRecords)
        {
            foreach (ChemArtifactRecord artifactRecord in artifactsRecords)
            {
                // Same loop as RecoverArtifacts without logging the list. Each record's
                // engine-side add happens before the next record is processed.
                SyncRecoverArtifact(artifactRecord);
            }
        }

        /// <summary>
        /// 回复物品
        /// </summary>
        /// <param name="artifactRecord">物品记录</param>
        private bool SyncRecoverArtifact(ChemArtifactRecord artifactRecord)
        {
            Logger.LogInfo("---------SyncRecoverArtifact:{0}", JsonMapper.ToJson(artifactRecord));
            ArtifactComponent artifactComp = ChemistryEngineMgr.Instance.RecoverArtifactComponent(artifactRecord);
            if (artifactComp != null)
            {
                if (artifactComp.EngineArtifact != null)
                {
                    Logger.LogInfo("---------SyncRecoverArtifact success");
                }
                // Returns true whenever a component was rebuilt, without using AddArtifact's
                // result, while RecoverArtifact returns that result.
                AddArtifact(artifactComp, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取容器内物品记录
        /// </summary>
        [GameBridge(IsSync = true)]
        public List<ChemArtifactRecord> SyncGetArtifactRecords()
        {
            // Builds the records from the dictionary, which is the same kind of record
            // RecoverArtifacts and SyncRecoverArtifacts accept.
            List<ChemArtifactRecord> artifactsRecords = new List<ChemArtifactRecord>();

            //遍历药品背包内容
            lock (((ICollection)artifactDict).SyncRoot)
            {
                foreach (ArtifactComponent artifactComp in artifactDict.Values)
                {
                    ChemArtifactRecord artifactRecord = artifactComp.GetArtifactRecord();
                    if (artifactRecord != null)
                    {
                        artifactsRecords.Add(artifactRecord);
                    }
                }
            }
            Logger.LogInfo("---------SyncGetArtifactRecords:{0}", JsonMapper.ToJson(artifactsRecords));
            return artifactsRecords;
        }

		/// <summary>
		/// 混合药品
		/// </summary>
		/// <param name="artifactIds">药品组件ID列表</param>
		[GameBridge(Remark = "混合药品")]
        public bool MixDrugs([GameBridgeArgument(Name = "artifactIds", DisplayName = "组件ID列表", Desc = "只有小于或等于10个成分才会有反应，大于不会有反应")] List<string> artifactIds)
		{
			//过滤有效性
			if (artifactIds == null || artifactIds.Count <= 1)
			{
				// At least two ids are required. The ids are not checked against this container.
				// The engine's Mixed and New notifications later update the dictionary through
				// OnArtifactChanged.
				return false;
			}

			//异步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
				RegisterAffair(() =>
				{
					// The lambda holds the caller's list object, so changes the caller makes to
					// that list before the affair runs are seen by MixArtifacts.
					tmpContainer.MixArtifacts(artifactIds);
				});
                return true;
			}
            return false;
		}
		/// <summary>
		/// 混合药品
		/// </summary>
		/// <param name="artifactIds">药品组件ID列表</param>
		[GameBridge(Remark = "混合药品", IsSync = true)]
		internal bool SyncMixDrugs([GameBridgeArgument(Name = "artifactIds", DisplayName = "组件ID列表", Desc = "只有小于或等于10个成分才会有反应，大于不会有反应")] List<string> artifactIds)
		{
			//过滤有效性
			if (artifactIds == null || artifactIds.Count <= 1)
			{
				return false;
			}

			//同步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
				tmpContainer.MixArtifacts(artifactIds);
                return true;
			}
            return false;
		}

		/// <summary>
		/// 过滤采用容器内最右边药品，过滤掉小于filterSize的部分到另一个容器里面
		/// </summary>
		[GameBridge(Remark = "对药品做过滤")]
		public bool FilterDrug([GameBridgeArgument(Name = "filterSize", DisplayName = "过滤直径", Desc = "直径 为单位厘米")] double filterSize)
		{
			//异步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
				RegisterAffair(() =>
				{
					// filterSize is passed unchecked. Which artifacts are removed or produced
					// comes back through the Filterred and FilterOut notifications.
					tmpContainer.FilterDrug(filterSize);
				});
                return true;
			}
            return false;
		}
		/// <summary>
		/// 过滤采用容器内最右边药品，过滤掉小于filterSize的部分到另一个容器里面
		/// </summary>
		[GameBridge(Remark = "对药品做过滤", IsSync = true)]
		public bool SyncFilterDrug([GameBridgeArgument(Name = "filterSize", DisplayName = "过滤直径", Desc = "直径 为单位厘米")] double filterSize)
		{
			//同步操作
			ReactionContainer tmpContainer = engineContainer;
			if (engineContainer != null)
			{
				// Filters immediately on the calling thread; true only means an engine container
				// existed.
				tmpContainer.FilterDrug(filterSize);
                return true;
			}
            return false;
		}

		/// <summary>
		/// 放空所有药品
		/// </summary>
		[GameBridge(Remark = "放空所有药品")]
		public void ClearAllDrugs()
		{
			// The keys are copied first because RemoveDrug removes entries, and changing a
			// Dictionary during foreach throws. The lock is a Monitor and re-entrant, so
			// RemoveArtifactComponent's lock on the same SyncRoot from this thread does not block.
			// Clear then drops any entries still left.
			lock(((ICollection)artifactDict).SyncRoot)
			{
				//遍历药品背包内容
				List<string> artifacts = new List<string>();
				foreach(var item in artifactDict)
				{
					artifacts.Add(item.Key);
				}
				for (int i = artifacts.Count - 1; i >= 0; --i)
				{
					RemoveDrug(artifacts[i]);
				}
				artifactDict.Clear();
			}
		}

		/// <summary>
		/// 放空所有药品
		/// </summary>
		[GameBridge(Remark = "放空所有药品", IsSync = true)]
		public void SyncClearAllDrugs()
		{
			lock (((ICollection)artifactDict).SyncRoot)
			{
				//遍历药品背包内容
				List<string> artifacts = new List<string>();
				foreach (var item in artifactDict)
				{
					artifacts.Add(item.Key);
				}
				for (int i = artifacts.Count - 1; i >= 0; --i)
				{
					// Same as ClearAllDrugs, except each engine removal runs immediately instead
					// of being queued.
					SyncRemoveDrug(artifacts[i]);
				}
				artifactDict.Clear();
			}
		}

        /// <summary>
        /// 容器换热
        /// </summary>
        /// <param name="heatAmount">热量，始终认为正负表示本身吸热还是放热：正放热，负吸热</param>
        [GameBridge(Remark = "容器换热")]
        public bool TransferHeat([GameBridgeArgument(Name = "heatAmount", DisplayName = "热量", Desc = "热量，始终认为正负表示本身吸热还是放热：正放热，负吸热")] double heatAmount)
        {
            // Only an exact zero is refused; tiny values such as 1e-12 are still queued to the
            // environment.
            if (heatAmount == 0)
            {
                return false;
            }
            //异步操作
            ReactionContainer tmpContainer = engineContainer;
            if (tmpContainer != null)
            {
                RegisterAffair(() =>
                {
                    tmpContainer.Environment.TransferHeat(heatAmount);
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// 容器换热
        /// </summary>
        /// <param name="heatAmount">热量，始终认为正负表示本身吸热还是放热：正放热，负吸热</param>
        [GameBridge(Remark = "容器换热", IsSync = true)]
        internal bool SyncTransferHeat([GameBridgeArgument(Name = "heatAmount", DisplayName = "热量", Desc = "热量，始终认为正负表示本身吸热还是放热：正放热，负吸热")] double heatAmount)
        {
            if (heatAmount == 0)
            {
                return false;
            }
            //同步操作
            ReactionContainer tmpContainer = engineContainer;
            if (tmpContainer != null)
            {
                // The environment receives the heat immediately rather than through the affair
                // queue.
                tmpContainer.Environment.TransferHeat(heatAmount);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 容器换热,限制换热的阈值
        /// </summary>
        /// <param name="heatAmount">热量，始终认为正负表示本身吸热还是放热：正放热，负吸热</param>
        /// <param name="temperatureLimit">温度限制</param>
        [GameBridge(Remark = "容器换热")]
        internal bool SyncTransferHeat([GameBridgeArgument(Name = "heatAmount", DisplayName = "热量", Desc = "热量，始终认为正负表示本身吸热还是放热：正放热，负吸热")] double heatAmount,
            double temperatureLimit)
        {
            if (heatAmount == 0)
            {
                return false;
            }

            if (engineContainer != null)
            {
                // Runs on the calling thread. temperatureLimit is handed unchecked to the
                // environment's two-argument TransferHeat.
                engineContainer.Environment.TransferHeat(heatAmount, temperatureLimit);
                return true;
            }
            return false;
        }
        #endregion

        #region 工具方法

        /// <summary>
        /// 反应工序掩码
        /// </summary>
        internal int ProcessorMask
        {
            // Both the getter and the setter go straight to the engine container without a null
            // check, so they need a live container.
            get { return engineContainer.ProcessorMask; }
            set
            {
                engineContainer.ProcessorMask = value;
			}
        }

        /// <summary>
        /// 往容器中添加物品，这部分需要在引擎加入事件流程
        /// </summary>
        /// <param name="artifactComp"></param>
        /// <returns></returns>
        private bool AddArtifact(ArtifactComponent artifactComp, bool sync = false)
        {
            // The component enters the dictionary first, which also sets its ContainerID. The
            // engine add then runs now or is queued, depending on sync. refArtifact is captured as
            // a local so the queued add uses the artifact held at call time. The result of
            // AddArtifactComponent is not consulted.
            if (artifactComp == null)
            {
                return false;
            }

            AddArtifactComponent(artifactComp);

            ReactionContainer tmpContainer = engineContainer;
            if (tmpContainer != null)
            {
                BaseArtifact refArtifact = artifactComp.EngineArtifact;
                if (sync)
                {
                    tmpContainer.AddArtifact(refArtifact);
                }
                else
                {
                    RegisterAffair(() =>
                    {
                        tmpContainer.AddArtifact(refArtifact);
                    });
                }
            }

            return true;
        }

        /// <summary>
		/// 移动物品，涉及移动的容器组件添加和引擎容器添加，强关联
		/// </summary>
		/// <param name="artifactComp">物品组件</param>
		/// <returns></returns>
		private bool MoveArtifact(ArtifactComponent artifactComp, bool sync = false)
        {
            // The current owner is found through ContainerID. Its ContainerID is cleared and the
            // entry is removed from the owner's dictionary under the owner's lock, and the owner
            // is asked to shift the artifact out. If no owner resolves, that step is skipped and
            // the component is just added here.
            ContainerComponent owner = ChemistryEngineMgr.Instance.GetComponentById(artifactComp.ContainerID) as ContainerComponent;
            if (owner != null)
            {
                artifactComp.ContainerID = string.Empty;
                //取出
                lock (((ICollection)owner.artifactDict).SyncRoot)
                {
                    owner.artifactDict.Remove(artifactComp.ComponentID);
                }

                owner.ShiftOutArtifact(artifactComp.ComponentID, sync);
            }

            AddArtifactComponent(artifactComp);
            // The same BaseArtifact object the owner shifts out is shifted into this container's
            // engine.
            ShiftInArtifact(artifactComp.EngineArtifact, sync);
            return true;
        }

        /// <summary>
        /// 物品移入，异步加入事件
        /// </summary>
        /// <param name="artifact"></param>
        private void ShiftInArtifact(BaseArtifact artifact, bool sync = false)
        {
            if (artifact == null)
            {
                // Components without an engine artifact are added to the dictionary by
                // MoveArtifact but never reach the engine.
                return;
            }

            ReactionContainer tmpContainer = engineContainer;
            if (tmpContainer != null)
            {
                if (sync)
                {
                    tmpContainer.ShiftInArtifact(artifact);
                }
                else
                {
                    // Queued through this container's own affair queue, separately from the
                    // owner's shift-out in MoveArtifact.
                    RegisterAffair(() =>
                    {
                        tmpContainer.ShiftInArtifact(artifact);
                    });
                }
            }
        }
        /// <summary>
        /// 物品移出，异步加入事件
        /// </summary>
        /// <param name="artifactCompId"></param>
        private void ShiftOutArtifact(string artifactCompId, bool sync = false)
        {
            // Affects only the engine. Callers handle the dictionary themselves: MoveArtifact
            // removes the entry beforehand, while TakeDrug leaves it.
            if (string.IsNullOrEmpty(artifactCompId))
            {
                return;
            }

            ReactionContainer tmpContainer = engineContainer;
            if (tmpContainer != null)
            {
                if (sync)
                {
                    tmpContainer.ShiftOutArtifact(artifactCompId);
                }
                else
                {
                    RegisterAffair(() =>
                    {
                        tmpContainer.ShiftOutArtifact(artifactCompId);
                    });
                }
            }
        }

		/// <summary>
		/// 添加物品，仅仅添加到字典的操作
		/// </summary>
		/// <param name="artifactComp">物品组建</param>
		/// <returns></returns>
		private bool AddArtifactComponent(ArtifactComponent artifactComp)
		{
			if (artifactComp == null)
			{
				return false;
			}

			// The check and the add happen under one lock, so two threads cannot both add the same
			// id. A duplicate returns false and leaves that component's ContainerID untouched.
			lock (((ICollection)artifactDict).SyncRoot)
			{
				if (!artifactDict.ContainsKey(artifactComp.ComponentID))
				{
					artifactComp.ContainerID = ComponentID;
					artifactDict.Add(artifactComp.ComponentID, artifactComp);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 移除物品，仅仅在字典移除的操作
		/// </summary>
		/// <param name="artifactComp">物品组建</param>
		/// <returns></returns>
		private bool RemoveArtifactComponent(ArtifactComponent artifactComp)
		{
			if (artifactComp == null)
			{
				return false;
			}

			// Delegates to the id-based overload below, so both overloads share one locked removal
			// path.
			return RemoveArtifactComponent(artifactComp.ComponentID);
		}

		/// <summary>
		/// 移除物品，仅仅在字典移除的操作
		/// </summary>
		/// <param name="artifactGuid">物质Guid</param>
		/// <returns></returns>
		private bool RemoveArtifactComponent(string artifactGuid)
		{
			if (string.IsNullOrEmpty(artifactGuid))
			{
				return false;
			}

			lock (((ICollection)artifactDict).SyncRoot)
			{
				if (artifactDict.ContainsKey(artifactGuid))
				{
					// ContainerID is cleared before removal so the component reads as unattached.
					// AddDrug(string) relies on this to choose AddArtifact over MoveArtifact.
					artifactDict[artifactGuid].ContainerID = string.Empty;
					artifactDict.Remove(artifactGuid);
					return true;
				}
			}
			return false;
		}
		#endregion

		#region 必要get/set
		/// <summary>
		/// 容器管辖范围内的物品
		/// </summary>
		private readonly Dictionary<string, ArtifactComponent> artifactDict = new Dictionary<string, ArtifactComponent>();

        /// <summary>
		/// 获取拥有的物品字典
		/// </summary>
		/// <returns></returns>
		internal Dictionary<string, ArtifactComponent> GetArtifacts()
        {
            // Hands out the live dictionary itself. Callers that iterate it should lock its
            // ICollection SyncRoot, as this class does.
            return artifactDict;
        }

        /// <summary>
        /// 获取指定物品
        /// </summary>
        /// <returns></returns>
        internal ArtifactComponent GetArtifact(string artifactCompId)
        {
            // Returns null for an unknown id. This lookup is not locked, and a null id makes
            // ContainsKey throw ArgumentNullException.
            if (artifactDict.ContainsKey(artifactCompId))
            {
                return artifactDict[artifactCompId];
            }
            return null;
        }
        #endregion

    }
}
