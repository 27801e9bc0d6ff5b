using ASETool;
using Autofac;
using System.Collections.Generic;

namespace DallaVio
{
    /// <summary>
    /// 组合容器
    /// </summary>
    [RegisterAttribute]
    public class VLabCombineContainer : SRBaseBindEntity, IVLabCombineContainer
    {
        /// <summary>
        /// 容器组件
        /// </summary>
        CombineContainerComponent containerComponent = null;

        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="entityID"></param>
        public override bool Bind( ulong entityID )
        {
            // base.Bind decides success; the container component is only attached when it succeeds
            // and the entity resolved to a scene object.
            bool isSuccess = base.Bind( entityID );

            // GO can still be null after a successful bind, so the component is skipped rather
            // than added to nothing, and the bind is then reported as failed.
            if ( isSuccess && null != GO )
            {
                //绑定成功后增加容器组件
                containerComponent = GO.AddComponent<CombineContainerComponent>();
            }

            // Success is reported only when the base bind succeeded and the component exists.
            return isSuccess && null != containerComponent;
        }


        #region -------------------IVLabCombineContainer实现-------------------

        /// <summary>
        /// 检测组合容器是否包含指定组件
        /// </summary>
        /// <param name="childName">组件名字</param>
        /// <param name="artID">模型ID</param>
        /// <returns>true:包含,false;不包含</returns>
        public bool ContainsComponent( string childName, string artID )
        {
            // This and every member below forward straight to the component, which therefore must
            // exist: call Bind first and check that it succeeded with a live GO.
            return containerComponent.ContainsComponent( childName, artID );
        }

        /// <summary>
        /// 加入通道支持的物理仿真类型
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="physicalType">支持的物理类型</param>
        public bool AddChannelPhysicalType( string childName, string channelName, int physicalType )
        {
            // The return value is the component's own success flag, passed through without change.
            return containerComponent.AddChannelPhysicalType( childName, channelName, physicalType );
        }

        /// <summary>
        /// 将液体药剂从当前容器转移到目的容器
        /// </summary>
        /// <param name="channelName">通道名字</param>
        /// <param name="toOwnerID">目的容器ID</param>
        /// <param name="toOwnerChannelName">目的容器通道名字</param>
        /// <param name="artID">药剂ID</param>
        /// <param name="amount">量</param>
        public bool TransDrug( string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount )
        {
            // Unlike the other transfer and drug calls, this one takes no child container name.
            // The source channel is named directly, and the target is addressed by owner ID plus
            // channel name.
            return containerComponent.TransDrug( channelName, toOwnerID, toOwnerChannelName, artID, amount );
        }

        /// <summary>
        /// 加入药剂到当前容器
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="drugId">药剂ID</param>
        /// <param name="amount">药剂量</param>
        public bool AddDrug( string childName, string channelName, int drugId, double amount, int phyType )
        {
            // phyType is passed on as given and checked only by the component, if at all.
            return containerComponent.AddDrug( childName, channelName, drugId, amount, phyType );
        }

        /// <summary>
        /// 清空子容器的药剂
        /// </summary>
        /// <param name="childName">子容器名字</param>
        public void ClearDrugs( string childName )
        {
            containerComponent.ClearDrugs( childName );
        }

        /// <summary>
        /// 检测组合容器是否支持物理类型
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="physicalType">支持的物理类型</param>
        /// <returns>false：不支持</returns>
        public bool ContainsPhyType( string childName, int physicalType )
        {
            return containerComponent.ContainsPhyType( childName, physicalType );
        }

        /// <summary>
        /// 创建内部管理容器
        /// </summary>
        /// <param name="containerType">内部管理容器类型</param>
        /// <returns>null:表示创建失败</returns>
        public string CreateContainer( int containerType )
        {
            // A null result means creation failed, so callers must check for it before using the
            // returned value as an ID.
            return containerComponent.CreateContainer( containerType );
        }

        /// <summary>
        /// 清空当前容器里药剂，用空气替代
        /// </summary>
        /// <param name="childName">子容器名字</param>
        public bool FullWithAir( string childName )
        {
            return containerComponent.FullWithAir( childName );
        }

        /// <summary>
        /// 取药剂
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名称</param>
        /// <returns></returns>
        public bool TakeDrug( string childName, string channelName, string artID, double amount )
        {
            return containerComponent.TakeDrug( childName, channelName, artID, amount );
        }

        /// <summary>
        /// 依通道名字查询其压力大小
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        public double GetChannelPressure( string childName, string channelName )
        {
            return containerComponent.GetChannelPressure( childName, channelName );
        }

        /// <summary>
        /// 查询容器的发生反应速度
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <returns></returns>
        public double GetContainerSpeedRate( string childName )
        {
            return containerComponent.GetContainerSpeedRate( childName );
        }

        /// <summary>
        /// 获得当前容器的容积
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <returns></returns>
        public double GetContainerVolume( string childName )
        {
            return containerComponent.GetContainerVolume( childName );
        }

        /// <summary>
        /// 注册物件变换事件过滤器
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="eventsFilter">物件变换事件过滤器</param>
        public void RegisterArtifactNotifyFilter( string childName, IDataEventsFilter eventsFilter )
        {
            containerComponent.RegisterArtifactNotifyFilter( childName, eventsFilter );
        }

        /// <summary>
        /// 注册容器容量变换事件过滤器
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="eventsFilter">容器数据变换事件过滤器</param>
        public void RegisterContainerNotifyFilter( string childName, IDataEventsFilter eventsFilter )
        {
            containerComponent.RegisterContainerNotifyFilter( childName, eventsFilter );
        }

        /// <summary>
        /// 清除通道支持的物理仿真类型
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="physicalType">支持的物理类型</param>
        public bool RemoveChannelPhysicalType( string childName, string channelName, int physicalType )
        {
            return containerComponent.RemoveChannelPhysicalType( childName, channelName, physicalType );
        }

        /// <summary>
        /// 清除药剂记录
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="artID">指定药剂，为null表示清除所有</param>
        public void RemoveDrug( string childName, string artID )
        {
            // Passing null as artID clears every drug record of the child container, not just one.
            containerComponent.RemoveDrug( childName, artID );
        }

        /// <summary>
        /// 关联的容器里进行的反应影响
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="containerID">关联的容器ID</param>
        public void RemoveLinkContainerPropertys( string childName, string containerID )
        {
            containerComponent.RemoveLinkContainerPropertys( childName, containerID );
        }

        /// <summary>
        /// 设置容器通道与自身椭圆中心的角度
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="angle">角度</param>
        /// <returns></returns>
        public bool SetChannelAngle( string childName, string channelName, double angle )
        {
            return containerComponent.SetChannelAngle( childName, channelName, angle );
        }

        /// <summary>
        /// 设置通道支持的物理仿真类型
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="physicalTypes">支持的物理类型</param>
        public bool SetChannelPhysicalTypes( string childName, string channelName, List<int> physicalTypes )
        {
            // The list is passed by reference, so the component sees the caller's instance.
            return containerComponent.SetChannelPhysicalTypes( childName, channelName, physicalTypes );
        }

        /// <summary>
        /// 设置通道流动速度
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="rate">流速，以每秒为单位</param>
        public bool SetChannelRate( string childName, string channelName, double rate )
        {
            // The rate is a per-second flow rate.
            return containerComponent.SetChannelRate( childName, channelName, rate );
        }

        /// <summary>
        /// 设置容器内变更后的药剂属性
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="containerPropertys">容器的属性数据</param>
        /// <returns></returns>
        public void SetContainerPropertys( string childName, Dictionary<string, string> containerPropertys )
        {
            containerComponent.SetContainerPropertys( childName, containerPropertys );
        }

        /// <summary>
        /// 设置容器内的反应速率
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="speedRate">倍率</param>
        public void SetContainerSpeedRate( string childName, double speedRate )
        {
            containerComponent.SetContainerSpeedRate( childName, speedRate );
        }

        /// <summary>
        /// 控制通道的开关，isClose="true"：关闭通道；isClose="false":开启通道
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="channelName">通道名字</param>
        /// <param name="isClose">控制通道的开关 isClose="true"：关闭通道；isClose="false":开启通道</param>
        public bool SwitchChannel( string childName, string channelName, bool isClose )
        {
            // true closes the channel and false opens it, which is the opposite of an "isOpen"
            // flag.
            return containerComponent.SwitchChannel( childName, channelName, isClose );
        }

        /// <summary>
        /// 是否开启温度检测
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="isCheck">是否开启温度检测</param>
        public void SwitchHeatCheck( string childName, bool isCheck )
        {
            containerComponent.SwitchHeatCheck( childName, isCheck );
        }

        /// <summary>
        /// 是否开启压力检测
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="isCheck">是否开启压力检测</param>
        public void SwitchPressureCheck( string childName, bool isCheck )
        {
            containerComponent.SwitchPressureCheck( childName, isCheck );
        }

        /// <summary>
        /// 取消注册物件变换事件过滤器
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="eventsFilter">物件变换事件过滤器</param>
        public void UnRegisterArtifactNotifyFilter( string childName, IDataEventsFilter eventsFilter )
        {
            containerComponent.UnRegisterArtifactNotifyFilter( childName, eventsFilter );
        }

        /// <summary>
        /// 取消注册容器容量变换事件过滤器
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="eventsFilter">容器数据变换事件过滤器</param>
        public void UnRegisterContainerNotifyFilter( string childName, IDataEventsFilter eventsFilter )
        {
            containerComponent.UnRegisterContainerNotifyFilter( childName, eventsFilter );
        }

        /// <summary>
        /// 更新关联的容器里进行的反应影响
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="containerID">关联的容器ID</param>
        /// <param name="containerPropertys">属性</param>
        public void UpdateLinkContainerPropertys( string childName, string containerID, Dictionary<string, string> containerPropertys )
        {
            containerComponent.UpdateLinkContainerPropertys( childName, containerID, containerPropertys );
        }

        /// <summary>
        /// 摧毁内部管理容器
        /// </summary>
        /// <returns>false:</returns>
        public bool DestroyContainer()
        {
            // This destroys the internally managed container as a whole, which is why it takes no
            // child name.
            return containerComponent.DestroyContainer();
        }

        /// <summary>
        /// 获得子容器的运行记录
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <returns></returns>
        public RalvoRo.ChemistryContainer.ContainerRecord GetContainerRecord( string childName )
        {
            // Together with RecoverContainerRecord this gives a save and restore pair for one
            // child container.
            return containerComponent.GetContainerRecord( childName );
        }

        /// <summary>
        /// 恢复子容器的运行记录
        /// </summary>
        /// <param name="childName">子容器名字</param>
        /// <param name="data">运行记录</param>
        public void RecoverContainerRecord( string childName, RalvoRo.ChemistryContainer.ContainerRecord data )
        {
            containerComponent.RecoverContainerRecord( childName, data );
        }
        #endregion
    }
}
