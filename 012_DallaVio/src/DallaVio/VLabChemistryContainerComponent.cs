/*
 * Binds a Unity MonoBehaviour to one mechanism-layer reaction container created through
 * ContainerMgr, forwards container, channel and drug operations to it, and fans its events out to
 * registered filters. Most forwarding calls use null-conditional access, so before CreateContainer
 * binds an owner, and after OnDestroy clears it, they return false, -1, 0 or null instead of
 * throwing. The event handlers wrap each filter call in try/catch and cache container data in
 * containerDic, the artifact list in artifactList, and, after each processor post notification,
 * the solid, liquid and gas totals. Filter and check-delegate registrations are queued and applied
 * only on that post notification, after which the check delegates are passed on through
 * ContainerNotifyMgr.
 */
using System;
using System.Collections.Generic;
using ASETool;
using UnityEngine;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Events;
using RalvoRo.ChemistryContainer.Interface;

namespace DallaVio
{
    /// <summary>
    /// 机理容器组件
    /// </summary>
    class VLabChemistryContainerComponent : MonoBehaviour, IVLabChemistryContainerComponent, IBaseChemistryContainerComponent
    {
        /// <summary>
        /// Set from the owner's OwnerID in BindContainer and never cleared, so DestroyContainer can
        /// still use it after OnDestroy has dropped the owner.
        /// </summary>
        public string ContainerID { get; private set; }

        #region 数据
        /// <summary>
        /// Phase totals copied from the owner in OnProcessorPostNotifyReceived; they stay 0 until
        /// the first notification and then lag any change until the next one.
        /// </summary>
        private double GasVolume = 0;
        private double LiquidVolume = 0;
        private double SolidVolume = 0;

        private double GasMass = 0;
        private double LiquidMass = 0;
        private double SolidMass = 0;

        /// <summary>
        /// Merged from container change events, plus an Artifacts entry in DEBUG builds;
        /// GetConatiner returns this same instance, so callers see later updates.
        /// </summary>
        private readonly Dictionary<string, object> containerDic = new Dictionary<string, object>(14);
        #endregion

        //实物对象数据
        Dictionary<string, object> artifactList = new Dictionary<string, object>();

        /// <summary>
        /// Not readonly because SetContainerPropertys swaps in the caller's dictionary; after that,
        /// adds and OnDestroy's Clear act on the caller's instance.
        /// </summary>
        Dictionary<string, string> containerPropertys = new Dictionary<string, string>();
        /// <summary>
        /// Property sets of linked containers keyed by container ID, stored as given without
        /// copying.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> linkContainerPropertys = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// One list per event kind, iterated by the matching handler; additions and removals reach
        /// them only through containerOperate, apart from the Clear calls in OnDestroy.
        /// </summary>
        readonly List<IDataEventsFilter> artEventsFilters = new List<IDataEventsFilter>();
        readonly List<IDataEventsFilter> containerEventsFilters = new List<IDataEventsFilter>();
        readonly List<IArtifactListEventsFilter> artListEventsFilters = new List<IArtifactListEventsFilter>();
        readonly List<IPhenomenonEventFilter> phenomEventsFilters = new List<IPhenomenonEventFilter>();
        readonly List<IReactionEventFilter> reactionEventsFilters = new List<IReactionEventFilter>();
        readonly List<Action> effectChecks = new List<Action>();//特效检测

        /// <summary>
        /// Pending changes to the filter and check lists, drained by ContainerOperateInvoke when
        /// the owner raises OnProcessorPostNotify, so registration changes wait for the next post
        /// notification.
        /// </summary>
        readonly Queue<Action> containerOperate = new Queue<Action>();

        private void AddOperate(Action action)
        {
            containerOperate.Enqueue(action);
        }

        /// <summary>
        /// Wraps the action together with ContainerParameter in a QueueAction before handing it to
        /// ContainerNotifyMgr.
        /// </summary>
        private void AddQueueAction(Action action)
        {
            ContainerNotifyMgr.EnQueueOnMainThread(new QueueAction(ContainerParameter, action));
        }

        /// <summary>
        /// The filter receives ContainerParameter at once, while adding it to its list waits in the
        /// operation queue; because the parameter is read at call time, registering before any bind
        /// passes the field's default value.
        /// </summary>
        private void AddEventFilter(Action action, IBaseEventFilter eventsFilter)
        {
            eventsFilter.SetContainerPara(ContainerParameter);
            AddOperate(action);
        }

        public void RegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter)
        {
            AddEventFilter(() => { artEventsFilters?.Add(eventsFilter); }
                , eventsFilter);
        }

        /// <summary>
        /// Removal is queued like registration, so a register followed by an unregister before the
        /// next post notification is applied in that order and leaves the filter out.
        /// </summary>
        public void UnRegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter)
        {
            AddOperate(() => { artEventsFilters.Remove(eventsFilter); }
              );
        }

        public void RegisterContainerNotifyFilter(IDataEventsFilter eventsFilter)
        {
            AddEventFilter(() =>
            {
                containerEventsFilters?.Add(eventsFilter);
            }
                , eventsFilter
                );
        }

        public void UnRegisterContainerNotifyFilter(IDataEventsFilter eventsFilter)
        {
            AddOperate(() =>
            {
                containerEventsFilters?.Remove(eventsFilter);
            });
        }

        public void RegisterArtifaceListNotifyFilter(IArtifactListEventsFilter eventsFilter)
        {
            AddEventFilter(() =>
            {
                artListEventsFilters?.Add(eventsFilter);
            },
                 eventsFilter);
        }

        public void UnRegisterArtifaceListNotifyFilter(IArtifactListEventsFilter eventsFilter)
        {
            AddOperate(
                () =>
                {
                    artListEventsFilters?.Remove(eventsFilter);
                });
        }

        public void RegisterReactionNotifyFilter(IReactionEventFilter eventsFilter)
        {
            AddEventFilter(() =>
            {
                reactionEventsFilters?.Add(eventsFilter);
            },
                eventsFilter);
        }

        public void UnRegisterReactionNotifyFilter(IReactionEventFilter eventsFilter)
        {
            AddOperate(
                () =>
                {
                    reactionEventsFilters?.Remove(eventsFilter);
                });
        }

        public void RegisterPhenomenonNotifyFilter(IPhenomenonEventFilter eventsFilter)
        {
            AddEventFilter(() =>
            {
                phenomEventsFilters?.Add(eventsFilter);
            },
                eventsFilter
                );
        }

        public void UnRegisterPhenomenonNotifyFilter(IPhenomenonEventFilter eventsFilter)
        {
            AddOperate(
                     () =>
                     {
                         phenomEventsFilters?.Remove(eventsFilter);
                     });
        }

        /// <summary>
        /// Check delegates are added through the queue as well and run only from EffectCheckInvoke.
        /// </summary>
        public void RegeisterCheckDelegate(Action checkDelegate)
        {
            AddOperate(
                     () =>
                     {
                         effectChecks?.Add(checkDelegate);
                     });
        }

        public void UnRegeisterCheckDelegate(Action checkDelegate)
        {
            AddOperate(
                     () =>
                     {
                         effectChecks?.Remove(checkDelegate);
                     });
        }

        /// <summary>
        /// 专用监听
        /// </summary>
        private void OnProcessorPostNotifyReceived(object sender, EventArgs args)
        {
            //当代理Queue里的事件处理完时才执行，便于收集最终数据
            ContainerOperateInvoke();
            EffectCheckInvoke();//只通知一次

            // Runs after the queued operations and after the effect checks are handed on, copying
            // the owner's totals so the type-only GetArtifactVolume and GetArtifactMass overloads
            // can answer without calling the owner. The handler is subscribed only while
            // containerOwner is set, since OnDestroy unsubscribes before clearing it.
            SolidMass = containerOwner.SolidMass;
            LiquidMass = containerOwner.LiquidMass;
            GasMass = containerOwner.GasMass;

            SolidVolume = containerOwner.SolidVolume;
            LiquidVolume = containerOwner.LiquidVolume;
            GasVolume = containerOwner.GasVolume;
        }

        private void ContainerOperateInvoke()
        {
            // Count is checked on every pass, so an action that enqueues another operation has it
            // run in the same drain; null entries are skipped by the null-conditional Invoke.
            while (0 < containerOperate.Count)
            {
                containerOperate.Dequeue()?.Invoke();
            }
        }

        private void EffectCheckInvoke()
        {
            // The loop over effectChecks sits inside the queued action, so it reads the list as it
            // is when the action runs, not when it is queued.
            AddQueueAction(() =>
            {
                foreach (var check in effectChecks)
                {
                    check();
                }
            });
        }

        public string GetContainerID()
        {
            return ContainerID;
        }

        /// <summary>
        /// 设置容器旋转角度（机理层使用）
        /// </summary>
        /// <param name="angle"></param>
        public bool SetContainerAngle(double angle)
        {
            return containerOwner?.SetRotationAngle(angle) ?? false;
        }

        /// <summary>
        /// 获取容器容积（机理容器层使用）
        /// </summary>
        public double GetContainerVolume()
        {
            // -1 marks a missing owner here and in the other getters using ?? -1, so callers must
            // check for it before treating the value as a volume, rate or pressure.
            return containerOwner?.ContainerVolume ?? -1;
        }

        /// <summary>
        /// 设置容器速度比例（机理容器层使用）
        /// </summary>
        /// <param name="speedRate">倍速</param>
        public void SetContainerSpeedRate(double speedRate)
        {
            containerOwner?.SetContainerSpeedRate(speedRate);
        }

        /// <summary>
        /// 获取容器速度比例（机理容器层使用）
        /// </summary>
        public double GetContainerSpeedRate()
        {
            return containerOwner?.GetContainerSpeedRate() ?? -1;
        }

        /// <summary>
        /// 判断容器是否包含某种状态（机理容器层使用）
        /// </summary>
        public bool ContainsPhyType(int physicalType)
        {
            return containerOwner?.ContainsPhyType(physicalType) ?? false;
        }

        /// <summary>
        /// 是否最大压强化（机理容器层使用）
        /// </summary>
        public void SetMaxPressure(bool isMaxPressure)
        {
            containerOwner?.SetMaxPressure(isMaxPressure);
        }

        /// <summary>
        /// 获取容器的压强（机理容器层使用）
        /// </summary>
        public double GetChannelPressure(string channelName)
        {
            return containerOwner?.GetChannelPressure(channelName) ?? -1;
        }

        /// <summary>
        /// 设置接口压强系数（机理容器层使用）
        /// </summary>
        public bool SetChannelRate(string channelName, double rate)
        {
            return containerOwner?.SetChannelRate(channelName, rate) ?? false;
        }

        /// <summary>
        /// 切换接口开关（机理容器层使用）
        /// </summary>
        public bool SwitchChannel(string channelName, bool isClose)
        {
            return containerOwner?.SwitchChannel(channelName, isClose) ?? false;
        }

        /// <summary>
        /// 设置接口角度（机理容器层使用）
        /// </summary>
        public bool SetChannelAngle(string channelName, double angle)
        {
            return containerOwner?.SetChannelAngle(channelName, angle) ?? false;
        }

        /// <summary>
        /// 设置接口允许状态（机理容器层使用）
        /// </summary>
        public bool SetChannelPhysicalTypes(string channelName, List<int> physicalTypes)
        {
            return containerOwner?.SetChannelPhysicalTypes(channelName, physicalTypes) ?? false;
        }

        /// <summary>
        /// 删除接口状态（机理容器层使用）
        /// </summary>
        public bool RemoveChannelPhysicalType(string channelName, int physicalType)
        {
            return containerOwner?.RemoveChannelPhysicalType(channelName, physicalType) ?? false;
        }

        /// <summary>
        /// 添加接口状态（机理容器层使用）
        /// </summary>
        public bool AddChannelPhysicalType(string channelName, int physicalType)
        {
            return containerOwner?.AddChannelPhysicalType(channelName, physicalType) ?? false;
        }

        /// <summary>
        /// 判断接口是否关闭（机理容器层使用）
        /// </summary>
        public bool IsChannelClosed(string channelName)
        {
            return containerOwner?.IsChannelClosed(channelName) ?? false;
        }

        /// <summary>
        /// 检测是否启用加热
        /// </summary>
        public void SwitchHeatCheck(bool isCheck)
        {
            containerOwner?.SwitchHeatCheck(isCheck);
        }
        
        /// <summary>
        /// 检测是否启用压强
        /// </summary>
        public void SwitchPressureCheck(bool isCheck)
        {
            containerOwner?.SwitchPressureCheck(isCheck);
        }

        /// <summary>
        /// 创建容器（机理容器层使用）
        /// </summary>
        public string CreateContainer(int containerType, int type)
        {
            IReactionOwner reactionOwner = null;
            // The int is cast to ContainerType; three container kinds go to
            // CreateTransferContainer, OperatePressureTransferContainer goes to
            // CreateTransferPipe, and any other value leaves reactionOwner null so the method
            // returns null. For example, OperateReactionEffectContainer with type 5 creates a
            // transfer container of type 5.
            switch ((ContainerType)containerType)
            {
                case ContainerType.OperateContainer:
                    reactionOwner = ContainerMgr.Instance.TransContainerMgr.CreateTransferContainer(type);
                    break;
                case ContainerType.OperateReactionEffectContainer:
                    reactionOwner = ContainerMgr.Instance.TransContainerMgr.CreateTransferContainer(type);
                    break;
                case ContainerType.OperateReactionPressureTransferEffectContainer:
                    reactionOwner = ContainerMgr.Instance.TransContainerMgr.CreateTransferContainer(type);
                    break;
                case ContainerType.OperatePressureTransferContainer:
                    reactionOwner = ContainerMgr.Instance.TransContainerMgr.CreateTransferPipe(type);
                    break;
            }
            // BindContainer fails only on null, so for a created owner the binding succeeds and
            // the component is registered in ContainerMgr under the owner's ID and name before
            // that ID is returned.
            if (reactionOwner != null && BindContainer(reactionOwner))
            {
                ContainerMgr.Instance.AddContainer(reactionOwner.OwnerID, reactionOwner.Name, this);
                return reactionOwner.OwnerID;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 创建容器（机理容器层使用）
        /// </summary>
        public string CreateContainer(int type)
        {
            IReactionOwner reactionOwner = null;
            // Unlike the two-argument overload, the type goes straight to CreateContainer with no
            // container-kind switch; a null owner makes the method return null.
            reactionOwner = ContainerMgr.Instance.TransContainerMgr.CreateContainer(type);
            if (reactionOwner != null && BindContainer(reactionOwner))
            {
                ContainerMgr.Instance.AddContainer(reactionOwner.OwnerID, reactionOwner.Name, this);
                return reactionOwner.OwnerID;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The bound mechanism container; null before BindContainer and after OnDestroy, which is
        /// what the null-conditional calls below rely on.
        /// </summary>
        IReactionOwner containerOwner;
        /// <summary>
        /// Created fresh on each bind and passed to filters and queued actions; OnDestroy sets its
        /// isDestroy flag.
        /// </summary>
        private ContainerPara ContainerParameter;
        /// <summary>
        /// 对机理容器层进行绑定
        /// </summary>
        public bool BindContainer(IReactionOwner reactionOwner)
        {
            if (reactionOwner == null)
            {
                ColoredLogger.LogError(Color.red, "ReactionOwner is Null");

                return false;
            }
            // Binding a new owner replaces containerOwner, ContainerID and ContainerParameter
            // before subscribing to the new owner's six events.
            containerOwner = reactionOwner;
            ContainerID = containerOwner.OwnerID;
            ContainerParameter = new ContainerPara(false);
            containerOwner.OnContainerChangedNotify += OnContainerChangedReceived;
            containerOwner.OnDrugChangedNotify += OnDrugNotifyReceived;
            containerOwner.OnDrugListChangedNotify += OnDrugListNotifyReceived;

            containerOwner.OnPhenomenonNotify += OnPhenomenonNotifyReceived;
            containerOwner.OnReactionNotify += OnReactionNotifyReceived;
            containerOwner.OnProcessorPostNotify += OnProcessorPostNotifyReceived;

            return true;
        }

        public bool DestroyContainer()
        {
            // OnDestroy runs first but does not reset ContainerID, so the manager removals below
            // still use the bound ID; the return value is that of RemoveOwner alone.
            OnDestroy();
            ContainerMgr.Instance.RemoveContainer(ContainerID);
            return ContainerMgr.Instance.TransContainerMgr.RemoveOwner(ContainerID);
        }

        /// <summary>
        /// Also the name of Unity's MonoBehaviour destroy callback, so it runs when the component
        /// is destroyed as well as from DestroyContainer; on a second run containerOwner is already
        /// null and only the flag and the clears repeat.
        /// </summary>
        public void OnDestroy()
        {
            if (ContainerParameter != null)
                ContainerParameter.isDestroy = true;
            if (containerOwner != null)
            {
                containerOwner.OnContainerChangedNotify -= OnContainerChangedReceived;
                containerOwner.OnDrugChangedNotify -= OnDrugNotifyReceived;
                containerOwner.OnDrugListChangedNotify -= OnDrugListNotifyReceived;

                containerOwner.OnPhenomenonNotify -= OnPhenomenonNotifyReceived;
                containerOwner.OnReactionNotify -= OnReactionNotifyReceived;
                containerOwner.OnProcessorPostNotify -= OnProcessorPostNotifyReceived;
            }

            //引发两层容器释放，数据容器直接销毁，清空管理器内容器信息
            artEventsFilters.Clear();
            containerEventsFilters.Clear();
            artListEventsFilters.Clear();

            containerPropertys.Clear();
            linkContainerPropertys.Clear();
            // After this, forwarding calls return their fallback values and the post-notification
            // totals are no longer refreshed.
            containerOwner = null;
            artifactList.Clear();
            containerDic.Clear();
        }

        public ContainerRecord GetContainerRecord()
        {
            return containerOwner?.GetContainerRecord();
        }

        public void RecoverContainerRecord(ContainerRecord data)
        {
            containerOwner?.RecoverContainerRecord(data);
        }

        /// <summary>
        /// 设置容器的光照功率
        /// </summary>
        /// <param name="lightPower"></param>
        public void SetContainerLightPower(double lightPower)
        {
            containerOwner?.SetContainerLightPower(lightPower);
        }

        /// <summary>
        /// 向容器添加指定药品(limitValue暂不使用)
        /// </summary>
        /// <param name="channelName">接口名称</param>
        /// <param name="drugId">药品ID</param>
        /// <param name="amount">药品量</param>
        /// <param name="phyType">药品类型</param>
        public bool AddDrug(string channelName, int drugId, double amount, int phyType)
        {
            return containerOwner?.AddDrug(channelName, drugId, amount, phyType) ?? false;
        }

        /// <summary>
        /// 借助指定接口移除药品
        /// </summary>
        /// <param name="ChannelName">接口名称</param>
        /// <param name="ArtID">药品ID</param>
        /// <param name="amount">药品移除量</param>
        public bool TakeDrug(string channelName, string artID, double amount)
        {
            return containerOwner?.TakeDrug(channelName, artID, amount) ?? false;                   
        }

        /// <summary>
        /// 传递药品到指定容器
        /// </summary>
        public bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
        {
            return containerOwner?.TransArtIdDrug(channelName, toOwnerID, toOwnerChannelName, artID, amount) ?? false;          
        }

        /// <summary>
        /// 装满空气
        /// </summary>
        public bool FullWithAir()
        {
            // Returns false when no owner is bound; otherwise the owner's FullWithGas result for a
            // fixed argument.
            return containerOwner?.FullWithGas(82) ?? false;
        }

        /// <summary>
        /// 是否包含指定药品
        /// </summary>
        /// <param name="ArtID"></param>
        /// <returns></returns>
        public bool ContainsComponent(string artID)
        {
            return containerOwner?.ContainsDrug(artID) ?? false;
        }

        /// <summary>
        /// 移除指定药品
        /// </summary>
        /// <param name="ArtID"></param>
        public void RemoveDrug(string artID)
        {
            containerOwner?.RemoveDrug(artID);
        }

        /// <summary>
        /// 清空容器内所有药品
        /// </summary>
        public void ClearDrugs()
        {
            containerOwner?.ClearDrugs();
        }

        /// <summary>
        /// 根据当前液体体积获取高度(机理接口层使用)
        /// </summary>
        public double GetLevel(double volume)
        {
            return containerOwner?.GetLiquidLevel(volume) ?? -1;
        }

        public double GetLiquidLevel(string channelName, double angle, double volume)
        {
            return containerOwner?.GetLiquidLevel(channelName, angle, volume) ?? -1;
        }



        /// <summary>
        /// 根据状态类型传递药品容器药品到指定容器（接口层接口）
        /// </summary>
        /// <param name="ChannelName">接口名称</param>
        /// <param name="ToOwnerID">目标OwnerID</param>
        /// <param name="ToOwnerChannelName">目标Owner接口名称</param>
        /// <param name="amount">转移量</param>
        /// <param name="physicalType">物理状态</param>
        public bool TransDrugByType(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int physicalType)//根据药剂状态传递药品
        {
            return containerOwner?.TransDrugByType(channelName, toOwnerID, toOwnerChannelName, amount, physicalType) ?? false;
        }

        /// <summary>
        /// 传递药品容器药品到指定容器(接口层的)
        /// </summary>
        /// <param name="ChannelName">接口名称</param>
        /// <param name="ToOwnerID">目标OwnerID</param>
        /// <param name="ToOwnerChannelName">目标Owner接口名称</param>
        /// <param name="amount">转移量</param>
        /// <param name="physicalType">转移状态类型</param>
        public void TransPhyTypeDrug(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int physicalType)
        {
            containerOwner?.TransPhyTypeDrug(channelName, toOwnerID, toOwnerChannelName, amount, physicalType);
        }

        public void TransBlockDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID)
        {
            containerOwner?.TransBlockDrug(channelName, toOwnerID, toOwnerChannelName, artID);
        }

        /// <summary>
        /// 设置容器的搅拌状态
        /// </summary>
        /// <param name="isStir">是否是搅拌状态</param>
        public void SwitchStirState(bool isStir)
        {
            containerOwner?.SwitchStirState(isStir);
        }

        /// <summary>
        /// 获取实物体积（单位：升）
        /// </summary>
        /// <param name="matName"></param>
        /// <param name="phyType"></param>
        /// <returns></returns>
        public double GetArtifactVolume(string matName, int phyType)
        {
            // A null or empty name returns 0 without asking the owner, the same value as an
            // unbound container, so 0 alone does not tell these cases apart.
            if (string.IsNullOrEmpty(matName))
                return 0;
            return containerOwner?.GetArtifactVolume(matName, phyType) ?? 0;
        }

        public double GetArtifactVolume(int phyType)
        {
            // Reads the cached totals: 2 and 4 both map to liquid, 3 to gas and 1 to solid, so
            // GetArtifactVolume(4) returns LiquidVolume as of the last post notification; any
            // other value is logged and gives 0.
            if (phyType == 2 || phyType == 4)
                return LiquidVolume;
            else if (phyType == 3)
                return GasVolume;
            else if (phyType == 1)
                return SolidVolume;
            else
            {
                ColoredLogger.LogDebug(Color.red, "Invalid Physical Type {0}", phyType.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 获取实物质量（单位：克/10^-3千克）
        /// </summary>
        /// <param name="matName"></param>
        /// <param name="phyType"></param>
        /// <returns></returns>
        public double GetArtifactMass(string matName, int phyType)
        {
            if (string.IsNullOrEmpty(matName))//药品ID是空的
                return 0;
            // As with the volume overload, an empty name and an unbound owner both give 0.
            return containerOwner?.GetArtifactMass(matName, phyType) ?? 0;
        }

        public double GetArtifactMass(int phyType)
        {
            // Same phase mapping as GetArtifactVolume(int), checked in a different order; values
            // come from the last post notification, so a drug just added is not counted until the
            // owner processes it.
            if (phyType == 1)
                return SolidMass;
            else if (phyType == 2 || phyType == 4)
                return LiquidMass;
            else if (phyType == 3)
                return GasMass;
            else
            {
                ColoredLogger.LogDebug(Color.red, "Invalid Physical Type {0}", phyType.ToString());
                return 0;
            }
        }

        public List<Dictionary<string, object>> GetArtifactsPropertys(List<string> propNames, ParaData[] paradatas)
        {
            // Works only on artifactList, the data from the last drug list event: artifactList and
            // paradatas go to FindArts, and its result with propNames goes to
            // FindArtsPropertysDic; no call reaches the owner.
            return FindData.FindArtsPropertysDic(FindData.FindArts(artifactList, paradatas), propNames);
        }

        /// <summary>
        /// 反应的回调事件
        /// </summary>
        private void OnReactionNotifyReceived(object sender, DrugReactionEventArgs e)
        {
            // Each filter has its own try/catch, so one throwing filter is logged and the
            // remaining filters still receive the event.
            foreach (IReactionEventFilter reactionEventsFilter in reactionEventsFilters)
            {
                try
                {
                    reactionEventsFilter.Filter(e);
                }
                catch (System.Exception ex)
                {
                    ColoredLogger.LogError(Color.red, "Error Message:{0} StackTrace:{1}", ex.Message, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// 现象的回调事件
        /// </summary>
        private void OnPhenomenonNotifyReceived(object sender, DrugPhenomenonEventArgs e)
        {
            foreach (IPhenomenonEventFilter phenomEventsFilter in phenomEventsFilters)
            {
                try
                {
                    phenomEventsFilter.Filter(e);
                }
                catch (System.Exception ex)
                {
                    ColoredLogger.LogError(Color.red, "Error Message:{0} StackTrace:{1}", ex.Message, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// 容器发生改变的事件
        /// </summary>
        private void OnContainerChangedReceived(object sender, ParameterEventArgs e)
        {
            // Filters run before containerDic is merged, so a filter that reads GetConatiner
            // during the callback sees the previous values.
            foreach (IDataEventsFilter containerEventsFilter in containerEventsFilters)
            {
                try
                {
                    containerEventsFilter.ContainerFilter(e.Datas);
                }
                catch (Exception ex)
                {
                    ColoredLogger.LogError(Color.red, "Error Message:{0} StackTrace:{1}", ex.Message, ex.StackTrace);
                }
            }
            // Keys in the event overwrite cached ones and keys absent from the event keep their
            // old values, so containerDic holds the latest value of every key ever reported.
            foreach (KeyValuePair<string, object> pair in e.Datas)
            {
                containerDic[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// 添加或移除物品的回调事件
        /// </summary>
        private void OnDrugListNotifyReceived(object sender, ParameterEventArgs e)
        {
            foreach (IArtifactListEventsFilter artListEventsFilter in artListEventsFilters)
            {
                try
                {
                    artListEventsFilter.Filter(e.Datas);
                }
                catch (Exception ex)
                {
                    ColoredLogger.LogError(Color.red, "Error Message:{0} StackTrace:{1}", ex.Message, ex.StackTrace);
                }
            }

            // The event's dictionary is kept by reference after the filters have seen it,
            // replacing the previous list entirely.
            artifactList = e.Datas;
            //不会影响容器数据，例如压强等
            UpdateContainerDic();
        }

        /// <summary>
        /// 物品的属性发生改变的事件
        /// </summary>
        private void OnDrugNotifyReceived(object sender, ParameterEventArgs e)
        {
            // Artifact change events are only relayed; nothing is cached from them.
            foreach (var item in artEventsFilters)
            {
                try
                {
                    item.Filter(e.Datas);
                }
                catch (System.Exception ex)
                {
                    ColoredLogger.LogError(Color.red, "Error Message:{0} StackTrace:{1}", ex.Message, ex.StackTrace);
                }
            }
        }

        public void SetContainerPropertys(Dictionary<string, string> containerPropertys)
        {
            // Stores the caller's instance rather than a copy; passing null makes later Add, Get
            // and Set calls throw.
            this.containerPropertys = containerPropertys;
        }

        public void AddContainerPropertys(Dictionary<string, string> propertys)
        {
            // A null dictionary makes propertys?.Count null and the comparison false, so null and
            // empty inputs are both ignored.
            if (0 < propertys?.Count)
            {
                foreach (var pair in propertys)
                {
                    containerPropertys[pair.Key] = pair.Value;
                }
            }
        }

        public string GetContainerProperty(string key)
        {
            // A missing key leaves _value null, so null means either no entry or a stored null.
            containerPropertys.TryGetValue(key, out string _value);
            return _value;
        }

        public bool SetContainerProperty(string key, string value)
        {
            // Null or empty keys are refused with false; any other key is added or overwritten.
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            containerPropertys[key] = value;
            return true;
        }

        public void UpdateLinkContainerPropertys(string containerID, Dictionary<string, string> containerPropertys)
        {
            // Stores the given dictionary itself, replacing any earlier entry for the same ID.
            linkContainerPropertys[containerID] = containerPropertys;
        }

        public void RemoveLinkContainerPropertys(string containerID)
        {
            linkContainerPropertys.Remove(containerID);
        }

        public Dictionary<string, string> GetLinkContainerPropertys(string containerID)
        {
            // On a miss this logs and returns Helper.NULL_DICTIONARY_STRING instead of null.
            if (linkContainerPropertys.TryGetValue(containerID, out Dictionary<string, string> retPropertys))
            {
                return retPropertys;
            }
            ColoredLogger.LogInfo(Color.red, "Get LinkContainer Property Failed!");
            return Helper.NULL_DICTIONARY_STRING;
        }

        public string GetLinkContainerProperty(string containerID, string propName)
        {
            // The two misses give different results: an unknown container ID logs and returns
            // string.Empty, while a known container without propName returns null.
            if (linkContainerPropertys.TryGetValue(containerID, out Dictionary<string, string> retPropertys))
            {
                retPropertys.TryGetValue(propName, out string retProp);
                return retProp;
            }
            ColoredLogger.LogInfo(Color.red, "{0} Get LinkContainer Property Failed!",containerOwner?.Name);
            return string.Empty;
        }

        public IArtFutureData TakeLiquidDrug(double amount)
        {
            return containerOwner?.TakeLiquidDrug(amount);
        }

        public void AddArtIdDrug(string ArtID)
        {
            containerOwner?.AddDrug(ArtID);
        }

        public Dictionary<string, object> GetConatiner()
        {
            // Returns the live dictionary, so a caller holding it sees later merges and the Clear
            // in OnDestroy.
            return containerDic;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped unless DEBUG is
        /// defined, so the Artifacts entry in containerDic exists only in such builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void UpdateContainerDic()
        {
            containerDic["Artifacts"] = artifactList;
        }
    }
}
