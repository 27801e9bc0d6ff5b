/*
 * Holds one combine container, created through ContainerMgr.Instance.TransContainerMgr.
 * CreateContainer asks the manager for the combine owner and adds one
 * VLabChemistryContainerComponent to this GameObject for each of its child owners, keyed by child
 * name. Nearly every query, setting, substance and notification method takes a child name and
 * forwards the call to that child component. When the stored child is null, these methods return
 * -1 for pressure and volume, 0 for speed rate and false for flags. TransDrug does not go through
 * a child; it looks the reaction owner up in the manager by ContainerID and channel name.
 * CreateContainer has to run before any child-based call can find an entry.
 */
using System;
using System.Collections.Generic;
using DallaVio;
using ASETool;
using LitJson;
using UnityEngine;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Interface;

// 复合容器：包含多个通道

namespace DallaVio
{
    public class CombineContainerComponent : MonoBehaviour, ICombineContainerComponent, IBaseChemistryContainerComponent
    {
        /// <summary>
        /// ContainerID不可修改
        /// </summary>
        public string ContainerID { get; private set; }

        /// <summary>
        /// Combine owner from the last CreateContainer call; OnDestroy resets it to null.
        /// </summary>
        ICombineOwner containerOwner;

        /// <summary>
        /// Child name to the component bound to that child's reaction owner; it is filled by
        /// BindChildOwners and emptied by OnDestroy.
        /// </summary>
        readonly Dictionary<string, VLabChemistryContainerComponent> childOwners = new Dictionary<string, VLabChemistryContainerComponent>();

        #region 容器管理

        /// <summary>
        ///  创建容器
        /// </summary>
        /// <returns></returns>
        public string CreateContainer(int containerType)
        {
            // The field is assigned before binding because BindChildOwners reads ContainerID from
            // this field, not from its parameter.
            containerOwner = ContainerMgr.Instance.TransContainerMgr.CreateCombineContainer(containerType);
            if (BindChildOwners(containerOwner))
            {
                return ContainerID;
            }
            else
            {
                ColoredLogger.LogError(Color.red, "BindChildOwners Error");
                // On failure the caller gets null, and ContainerID keeps any value it already had.
                return null;
            }
        }

        /// <summary>
        /// 绑定容器
        /// </summary>
        /// <returns></returns>
        bool BindChildOwners(ICombineOwner owner)
        {
            if (owner == null)
            {
                ColoredLogger.LogError(Color.red, "CreateContainer Error");
                return false;
            }

            var childOwners = owner.GetChildOwners();
            // A null or empty child map counts as failure, so a combine container always has at
            // least one bound child.
            if (childOwners == null || (0 >= childOwners.Count))
            {
                ColoredLogger.LogError(Color.red, "GetChildOwners Error");
                return false;
            }

            foreach (var item in childOwners)
            {
                // Every child gets its own component on this same GameObject, so a container with
                // three children adds three components.
                VLabChemistryContainerComponent childContainerComponent = gameObject.AddComponent<VLabChemistryContainerComponent>();
                // Each child owner must be an IReactionOwner; any other type makes this cast
                // throw.
                childContainerComponent.BindContainer((IReactionOwner)item.Value);

                // An existing name is overwritten, so the last component bound for a given child
                // name is the one kept.
                this.childOwners[item.Key] = childContainerComponent;
            }

            // ContainerID is set only after every child is bound, so an exception while binding
            // leaves it unchanged.
            ContainerID = containerOwner.OwnerID;

            return true;
        }

        /// <summary>
        /// 销毁容器
        /// </summary>
        /// <returns></returns>
        public bool DestroyContainer()
        {
            // Children are released first, then the owner is removed by ContainerID, which
            // OnDestroy leaves intact so the removal can still find it.
            OnDestroy();
            return ContainerMgr.Instance.TransContainerMgr.RemoveOwner(ContainerID);
        }

        /// <summary>
        /// 析构
        /// </summary>
        public void OnDestroy()
        {
            // Calling this twice is harmless; the second call finds an empty map and a null owner.
            foreach (var child in childOwners)
            {
                child.Value.OnDestroy();
            }
            childOwners.Clear();
            containerOwner = null;
        }

        #endregion

        #region 查询

        /// <summary>
        /// 获取容器ID
        /// </summary>
        /// <returns></returns>
        public string GetContainerID()
        {
            return ContainerID;
        }

        /// <summary>
        /// 获取压力值
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public double GetChannelPressure(string childName, string channelName)
        {
            // childName must be a key in childOwners; the indexer throws for an unknown name, and
            // the -1 fallback applies only when the stored component is null.
            return childOwners[childName]?.GetChannelPressure(channelName) ?? -1;
        }

        #endregion

        #region 配置

        /// <summary>
        /// 设置通道比率
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="rate"></param>
        public bool SetChannelRate(string childName, string channelName, double rate)
        {
            // The same rule holds for every child-name method below: an unknown name throws, while
            // a null entry yields the fallback value.
            return childOwners[childName]?.SetChannelRate(channelName, rate) ?? false;
        }

        /// <summary>
        /// 设置通道开关
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="isClose"></param>
        public bool SwitchChannel(string childName, string channelName, bool isClose)
        {
            return childOwners[childName]?.SwitchChannel(channelName, isClose) ?? false;
        }

        /// <summary>
        /// 设置温度存储开关
        /// </summary>
        /// <param name="isCheck"></param>
        public void SwitchHeatCheck(string childName, bool isCheck)
        {
            childOwners[childName]?.SwitchHeatCheck(isCheck);
        }

        /// <summary>
        /// 设置压力存储开关
        /// </summary>
        /// <param name="isCheck"></param>
        public void SwitchPressureCheck(string childName, bool isCheck)
        {
            childOwners[childName]?.SwitchPressureCheck(isCheck);
        }

        /// <summary>
        ///  设置通道角度
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public bool SetChannelAngle(string childName, string channelName, double angle)
        {
            return childOwners[childName]?.SetChannelAngle(channelName, angle) ?? false;
        }

        /// <summary>
        /// 设置设置通道物体类型
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="physicalTypes"></param>
        public bool SetChannelPhysicalTypes(string childName, string channelName, List<int> physicalTypes)
        {
            return childOwners[childName]?.SetChannelPhysicalTypes(channelName, physicalTypes) ?? false;
        }

        /// <summary>
        /// 删除通道物体类型
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="physicalType"></param>
        public bool RemoveChannelPhysicalType(string childName, string channelName, int physicalType)
        {
            return childOwners[childName]?.RemoveChannelPhysicalType(channelName, physicalType) ?? false;
        }

        /// <summary>
        /// 添加通道流体类型
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="physicalType"></param>
        public bool AddChannelPhysicalType(string childName, string channelName, int physicalType)
        {
            return childOwners[childName]?.AddChannelPhysicalType(channelName, physicalType) ?? false;
        }
        /// <summary>
        /// 设置所有通道速度系数
        /// </summary>
        /// <param name="speedRate"></param>
        public void SetContainerSpeedRate(string childName, double speedRate)
        {
            childOwners[childName]?.SetContainerSpeedRate(speedRate);
        }

        /// <summary>
        /// 获取全局速度系数
        /// </summary>
        /// <returns></returns>
        public double GetContainerSpeedRate(string childName)
        {
            // Falls back to 0, where pressure and volume use -1.
            return childOwners[childName]?.GetContainerSpeedRate() ?? 0;
        }

        /// <summary>
        /// 获取该通道下是否用该类别的流体类型
        /// </summary>
        /// <returns></returns>
        public bool ContainsPhyType(string childName, int physicalType)
        {
            return childOwners[childName]?.ContainsPhyType(physicalType) ?? false;
        }

        /// <summary>
        /// 设置容器属性
        /// </summary>
        public void SetContainerPropertys(string childName, Dictionary<string, string> propertys)
        {
            childOwners[childName]?.SetContainerPropertys(propertys);
        }

        /// <summary>
        /// 获取现有容器的容积
        /// </summary>
        /// <returns></returns>
        public double GetContainerVolume(string childName)
        {
            return childOwners[childName]?.GetContainerVolume() ?? -1;
        }


        #endregion

        #region 操作 

        /// <summary>
        /// 植入物质
        /// </summary>
        /// <returns></returns>
        public bool AddDrug(string childName, string channelName, int drugId, double amount, int phyType)
        {
            return childOwners[childName]?.AddDrug(channelName, drugId, amount, phyType) ?? false;
        }

        /// <summary>
        /// 取出物质
        /// </summary>
        /// <returns></returns>
        public bool TakeDrug(string childName, string channelName, string artID, double amount)
        {
            return childOwners[childName]?.TakeDrug(channelName, artID, amount) ?? false;
        }

        /// <summary>
        /// 物质迁移，不关心所属child管理器
        /// </summary>
        /// <returns></returns>
        public bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
        {
            // The manager finds the reaction owner from this container's ID and the channel name,
            // so the transfer works whichever child holds the channel.
            var localOwner = ContainerMgr.Instance.TransContainerMgr.GetIReactionOwner(ContainerID, channelName);
            // A missing reaction owner gives false instead of an exception.
            return localOwner?.TransArtIdDrug(channelName, toOwnerID, toOwnerChannelName, artID, amount) ?? false;
        }

        /// <summary>
        /// 植入空气
        /// </summary>
        /// <returns></returns>
        public bool FullWithAir(string childName)
        {
            return childOwners[childName]?.FullWithAir() ?? false;
        }

        /// <summary>
        /// 是否包含物质
        /// </summary>
        /// <returns></returns>
        public bool ContainsComponent(string childName, string artID)
        {
            return childOwners[childName]?.ContainsComponent(artID) ?? false;
        }

        /// <summary>
        /// 移除物质
        /// </summary>
        public void RemoveDrug(string childName, string artID)
        {
            childOwners[childName]?.RemoveDrug(artID);
        }

        /// <summary>
        /// 清空内部物质
        /// </summary>
        public void ClearDrugs(string childName)
        {
            childOwners[childName]?.ClearDrugs();
        }

        #endregion

        #region 消息通知

        /// <summary>
        /// 物质状态数据事件注册
        /// </summary>
        public void RegisterArtifactNotifyFilter(string childName, IDataEventsFilter eventsFilter)
        {
            // The filter is attached to the named child only; other children do not raise events
            // through it.
            childOwners[childName]?.RegisterArtifactNotifyFilter(eventsFilter);
        }

        /// <summary>
        /// 容器属性数据事件注册
        /// </summary>
        public void RegisterContainerNotifyFilter(string childName, IDataEventsFilter eventsFilter)
        {
            childOwners[childName]?.RegisterContainerNotifyFilter(eventsFilter);
        }

        /// <summary>
        /// 取消物质状态数据事件注册
        /// </summary>
        public void UnRegisterArtifactNotifyFilter(string childName, IDataEventsFilter eventsFilter)
        {
            childOwners[childName]?.UnRegisterArtifactNotifyFilter(eventsFilter);
        }

        /// <summary>
        /// 取消容器属性数据事件注册
        /// </summary>
        public void UnRegisterContainerNotifyFilter(string childName, IDataEventsFilter eventsFilter)
        {
            childOwners[childName]?.UnRegisterContainerNotifyFilter(eventsFilter);
        }

        #endregion

        #region 自定义属性

        /// <summary>
        /// 更新子容器的嵌套容器属性
        /// </summary>
        /// <param name="containerID"></param>
        /// <param name="containerPropertys"></param>
        public void UpdateLinkContainerPropertys(string childName, string containerID, Dictionary<string, string> containerPropertys)
        {
            childOwners[childName]?.UpdateLinkContainerPropertys(containerID, containerPropertys);
        }

        /// <summary>
        /// 移除嵌套容器属性
        /// </summary>
        /// <param name="containerID"></param>
        public void RemoveLinkContainerPropertys(string childName, string containerID)
        {
            childOwners[childName]?.RemoveLinkContainerPropertys(containerID);
        }

        /// <summary>
        /// 获取子容器对象
        /// </summary>
        /// <param name="childName"></param>
        /// <returns></returns>
        public IVLabChemistryContainerComponent GetChildContainer(string childName)
        {
            VLabChemistryContainerComponent childContainerComponent;
            // TryGetValue makes this the one lookup that returns null for an unknown name instead
            // of throwing.
            childOwners.TryGetValue(childName, out childContainerComponent);
            return childContainerComponent;
        }

        #endregion
        public ContainerRecord GetContainerRecord(string childName)
        {
            // The record covers a single child container, not the whole combine container.
            var data = childOwners[childName]?.GetContainerRecord();
            return data is null ? null : data;
        }

        public void RecoverContainerRecord(string childName, ContainerRecord data)
        {
            // The record is restored into the named child; recovering it under a different child
            // name writes it to that other child.
            childOwners[childName]?.RecoverContainerRecord(data);
        }
    }
}
