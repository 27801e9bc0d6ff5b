using RalvoRo.ChemistryContainer.Events;
using System;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer.Interface
{
    /// <summary>
    /// 关联UI的数据接口
    /// </summary>
    public interface IReactionOwner
    {
        /// <summary>
        /// 容器的名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Identifier used as toOwnerID by the transfer methods.
        /// </summary>
        string OwnerID { get; }

        #region  基础数据 + 计算数据
        /// <summary>
        /// 容器内部固体质量
        /// </summary>
        double SolidMass { get; }

        /// <summary>
        /// 容器内部液体质量
        /// </summary>
        double LiquidMass { get; }

        /// <summary>
        /// 容器内气体质量(我们也可以认为 它是一种混合气体 可以组合后和气体通道内保持一致)
        /// </summary>
        double GasMass { get; }

        /// <summary>
        /// 容器内部固体体积
        /// </summary>
        double SolidVolume { get; }

        /// <summary>
        /// 容器内部液体体积
        /// </summary>
        double LiquidVolume { get; }

        /// <summary>
        /// 容器内气体混合体积
        /// </summary>
        double GasVolume { get; }

        /// <summary>
        /// 容器最大体积
        /// </summary>
        double ContainerVolume { get; }
        #endregion

        #region Container数据事件
        /// <summary>
        /// 物质改变的通知事件 包括气体物质的改变
        /// </summary>
        event EventHandler<ParameterEventArgs> OnDrugChangedNotify;

        /// <summary>
        /// 物质列表改变的通知事件
        /// </summary>
        event EventHandler<ParameterEventArgs> OnDrugListChangedNotify;

        /// <summary>
        /// 容器改变的通知事件 包括 添加图片 色块等
        /// T.ShowImage(string imgSrc);
        /// </summary>
        event EventHandler<ParameterEventArgs> OnContainerChangedNotify;

        /// <summary>
        /// 反应现象时间
        /// </summary>
        event EventHandler<DrugPhenomenonEventArgs> OnPhenomenonNotify;

        /// <summary>
        /// 物质反应事件 UI管理器收到消息后 直接执行对应的动画 *不会产生任何新物质 只有动画和特效文本
        /// </summary>
        event EventHandler<DrugReactionEventArgs> OnReactionNotify;

        /// <summary>
        /// 反应产生异常的事件
        /// </summary>
        event EventHandler<ExceptionEventArgs> OnExceptionNotify;

        /// <summary>
        /// UI需要知道传播了多少药品 Start通道 End 通道 药品名 体积 种类  传播的距离 高度差 坐标等
        /// </summary>
        event EventHandler<TransferDrugEventArgs> OnTransferDrugNotify;

        /// <summary>
        /// 当Container进行反应检测后 会触发此事件
        /// </summary>
        event EventHandler<EventArgs> OnProcessorPostNotify;
        #endregion

        #region 药品功能
        /// <summary>
        /// 物质物品替代品
        /// </summary>
        bool AddDrug(string channelName, int drugId, double amount, int phyType);

        /// <summary>
        /// 添加药品
        /// </summary>
        bool AddDrug(string artID);

        /// <summary>
        /// 包含特定属性结构
        /// </summary>
        bool ContainsPhyType(int phyType);

        /// <summary>
        /// 包含药品物质(包含+不包含) 与 气体空处 取得关系
        /// </summary>
        bool ContainsDrug(string artID);

        /// <summary>
        /// 取得液化药品
        /// </summary>
        IArtFutureData TakeLiquidDrug(double amount);

        /// <summary>
        /// 取药过程
        /// </summary>
        /// <param name="channelName">物料出口通道名</param>
        /// <param name="artID">物料实体ID</param>
        /// <param name="amount">数量</param>
        bool TakeDrug(string channelName, string artID, double amount);


        /// <summary>
        /// 取药过程, 向哪个容器流入哪个通道 流入油料器
        /// </summary>
        /// <param name="channelName">物料出口通道名</param>
        /// <param name="toOwnerID">物料目标容器ID</param>
        /// <param name="toOwnerChannelName">物料入口通道名</param>
        /// <param name="artID">物料实体ID</param>
        /// <param name="amount">数量</param>
        bool TransArtIdDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount);

        /// <summary>
        /// 取药过程, 向哪个容器流入哪个通道 流入油料器
        /// </summary>
        /// <param name="channelName">物料出口通道名</param>
        /// <param name="toOwnerID">物料目标容器ID</param>
        /// <param name="toOwnerChannelName">物料入口通道名</param>
        /// <param name="artID">物料实体ID</param>
        void TransBlockDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID);

        /// <summary>
        /// 取药过程 根据转换的物理类型
        /// </summary>
        void TransPhyTypeDrug(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int type);

        /// <summary>
        /// 把容器按照物料类型 倒出到另个容器
        /// </summary>
        bool TransDrugByType(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int type);
        #endregion

        #region 开关基础操作
        /// <summary>
        /// 右键拖动圆形开关 触发角度动画 拖动后 设置角度
        /// 设置角度
        /// </summary>
        bool SetRotationAngle(double angle);

        /// <summary>
        /// 设置开关开闭 在点击...的时候设置
        /// </summary>
        bool SwitchChannel(string channelName, bool isClose);

        /// <summary>
        /// 设置速率
        /// 设置开关进液电机速率
        /// </summary>
        bool SetChannelRate(string channelName, double rate);

        /// <summary>
        /// 设置通道角度(根据Id定位开关) 在更改电机速率的时候设置
        /// </summary>
        bool SetChannelAngle(string channelName, double angle);

        /// <summary>
        /// 获取电机管道内压力(由速率控制)
        /// 获取开关压力 PA
        /// </summary>
        /// <returns>返回则代表压力大小PA</returns>
        double GetChannelPressure(string channelName);

        /// <summary>
        /// 设置开关通道允许进入的物理形状(null或者默认)
        /// </summary>
        /// <param name="channelName">开关名称</param>
        /// <param name="physicalTypes">允许进入的物理形状列表</param>
        bool SetChannelPhysicalTypes(string channelName, List<int> physicalTypes);

        /// <summary>
        /// 移除开关通道允许进入的物理形状
        /// </summary>
        /// <param name="channelName">开关名称</param>
        /// <param name="physicalType">物理形状类型</param>
        bool RemoveChannelPhysicalType(string channelName, int physicalType);

        /// <summary>
        /// 添加开关通道允许进入的物理形状
        /// </summary>
        /// <param name="channelName">开关名称</param>
        /// <param name="physicalType">物理形状类型</param>
        bool AddChannelPhysicalType(string channelName, int physicalType);

        /// <summary>
        /// 通道是否关闭
        /// </summary>
        /// <param name="channelName">开关名称</param>
        bool IsChannelClosed(string channelName);
        #endregion

        #region 液位
        /// <summary>
        /// 充满气体将容易内部 并反应 
        /// 返回值 true 填装成功
        /// false 无法添加有其他物质
        /// </summary>
        bool FullWithGas(int drugId);

        /// <summary>
        /// 充满液体将容易内部 并反应
        /// </summary>
        bool FullWithLiquid(int drugId);

        /// <summary>
        /// 操作的液量不通过反应影响 因为还没液位
        /// *可能要重新计算之前的位置(高度差 / 反应药品(药头释放功能) 持续加热反应 加入持续反应机制 最小温度 最大温度 持续温度(1s计算一次 准确度论) 设置时间点 之类)
        /// 1/获取对应体积的高度
        /// </summary>
        /// <param name="volume">容器当前体积</param>
        double GetLiquidLevel(double volume);

        /// <summary>
        /// 2/随着容器液量减少 根据倾角 获得指定高度对应的体积
        /// </summary>
        double GetLiquidLevel(string channelName, double angle, double volume);
        #endregion

        #region 清空数据
        /// <summary>
        /// 清除所有药品的状态
        /// </summary>
        void ClearDrugs();

        /// <summary>
        /// 根据名字清除药品
        /// </summary>
        void RemoveDrug(string artID);
        #endregion

        /// <summary>
        /// 设置容器四六机倍速
        /// </summary>
        void SetContainerSpeedRate(double speedRate);

        /// <summary>
        /// 获取容器四六机倍速
        /// </summary>
        double GetContainerSpeedRate();

        /// <summary>
        /// 开启关闭加热检查
        /// </summary>
        void SwitchHeatCheck(bool isCheck);

        /// <summary>
        /// 开启关闭压力检查
        /// </summary>
        void SwitchPressureCheck(bool isCheck);

        /// <summary>
        /// 设置压力上限(上限出发反应 下限也可能触发压力) 
        /// 我们模拟气体压力平衡 (由容器出口 + 气体压力一样 保证容器和气体通道 快速输出 考虑能力问题 气体 比如 1个标准气压大气) 
        /// 我们需要拿到容器内部气体混合体积是否小于 最大体积 1个标准气压对应的体积 不需要开启 气体压力平衡
        /// 超出太多 就可能会爆炸 会主动出现泄露 不去设计气体通道的金属安全部分模拟  否则会模拟活塞运动 由于不是模拟常压的
        /// 由于需要无限体积 需要针对 气体进行特殊处理 赋值 计算 体积问题
        /// 带来的体积成本太大 不建议
        /// 气体不做平衡处理  反应数值记录 温度影响 体积爆炸 要考虑啊
        /// </summary>
        void SetMaxPressure(bool isMaxPressure);

        /// <summary>
        /// 根据Mat名字获取体积
        /// </summary>
        double GetArtifactVolume(string matName, int phyType);

        /// <summary>
        /// 根据Mat名字获取体积百分比
        /// </summary>
        double GetArtifactVolumePercent(string matName, int phyType);

        /// <summary>
        /// 根据Mat名字获取质量
        /// </summary>
        double GetArtifactMass(string matName, int phyType);

        /// <summary>
        /// 根据MatNamePhyType名字获取体积
        /// </summary>
        double GetArtifactVolume(string matNamePhyType);

        /// <summary>
        /// 根据MatNamePhyType名字获取体积百分比
        /// </summary>
        double GetArtifactVolumePercent(string matNamePhyType);

        /// <summary>
        /// 根据MatNamePhyType名字获取质量
        /// </summary>
        double GetArtifactMass(string matNamePhyType);

        /// <summary>
        /// 记录容器完整记录
        /// </summary>
        ContainerRecord GetContainerRecord();

        /// <summary>
        /// 还原容器记录
        /// </summary>
        void RecoverContainerRecord(ContainerRecord data);

        /// <summary>
        /// 设置容器光源照度
        /// </summary>
        void SetContainerLightPower(double lightPower);

        /// <summary>
        /// 开关能量并且体积特效
        /// </summary>
        void SwitchStirState(bool isStir);
    }    
}
