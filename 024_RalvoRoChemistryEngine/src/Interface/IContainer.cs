using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Interface
{
    /// <summary>
    /// 返回码
    /// </summary>
    public enum ReturnCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 失败
        /// </summary>
        Fail = -1,

        /// <summary>
        /// 函数执行时不支持
        /// </summary>
        NotSupport = -2,

        /// <summary>
        /// 引擎异常，请检查物品输入或向开发人员反馈
        /// </summary>
        EngineException = -3
    }

    /// <summary>
    /// 容器接口;
    /// 容器是可装载物品的容器
    /// 实装例：锅、院子等
    /// </summary>
    internal interface IContainer
    {
        /// <summary>
        /// 是否满足作用执行条件，不满足则忽略；
        /// 用来作为外界条件改变时执行的函数
        /// </summary>
        /// <param name="affair">被触发的函数</param>
        bool RegisterAffair(Action affair);

        /// <summary>
        /// 容器Guid
        /// </summary>
        string Guid { get; }

        /// <summary>
        /// 往容器中添加药品，若该药品之前已存在，则追加
        /// </summary>
        /// <param name="drugId">药品Id</param>
        /// <param name="amount">药品量</param>
        /// <param name="unit">药品单位</param>
        /// <returns>操作状态：参考Data.ReturnCode</returns>
        ReturnCode AddDrug(int drugId, double amount, ArtifactUnitType unit = ArtifactUnitType.g);

        /// <summary>
        /// 往容器添加物品
        /// </summary>
        /// <param name="artifact">添加的物品</param>
        /// <returns>操作状态：参考Data.ReturnCode</returns>
        ReturnCode AddArtifact(BaseArtifact artifact);

        /// <summary>
        /// 从容器移除物品
        /// </summary>
        /// <param name="artifactGuid">移除的物品Guid</param>
        /// <returns>操作状态：参考Data.ReturnCode</returns>
        ReturnCode RemoveArtifact(string artifactGuid);

        /// <summary>
        /// 清除容器所有的物品
        /// </summary>
        void ClearArtifact();

        /// <summary>
        /// 从容器取物品（不转移物品，执行完毕物品从管理列表移除）
        /// </summary>
        /// <param name="artifactGuid">被取走的物品Guid</param>
        /// <param name="amount">被取走的物品的量</param>
        /// <param name="unitType">被取走的物品的量的单位</param>
        /// <param name="guarantee">不能被取走的物品的下限</param>
        /// <param name="newArtID">被取走的物品的新的Guid，不填则是原物品0量</param>
        /// <returns>操作状态：参考Data.ReturnCode</returns>
        ReturnCode TakeArtifact(string artifactGuid, double amount, ArtifactUnitType unitType, double guarantee = 0D,
            string newArtID = "");

        /// <summary>
        /// 转移容器中的物品（源取走物品，目标容器加上物品）
        /// </summary>
        /// <param name="dstContainer">目标容器</param>
        /// <param name="artifactGuid">被转移的物品Guid</param>
        /// <param name="amount">被转移的物品的量</param>
        /// <param name="unitType">被转移的物品的量的单位</param>
        /// <param name="guarantee">不能被转移的物品的下限</param>
        /// <param name="newArtID">被转移的物品的新的Guid，不填则是原物品0量</param>
        /// <returns>操作状态：参考Data.ReturnCode</returns>
        ReturnCode TransArtifact(IContainer dstContainer, string artifactGuid, double amount,
            ArtifactUnitType unitType, double guarantee = 0D, string newArtID = "");

        /// <summary>
        /// 销毁容器
        /// </summary>
        /// <returns>操作状态：参考Data.ReturnCode</returns>
        ReturnCode Destroy();

        /// <summary>
        /// 容器环境器
        /// </summary>
        IContainerEnvironment Environment { get; }

        /// <summary>
        /// 容器收集器
        /// </summary>
        IContainerCollector Collector { get; }
    }

    /// <summary>
    /// 容器环境器，用于管理容器内的几种方式对物品的环境影响
    /// </summary>
    internal interface IContainerEnvironment
    {
        /// <summary>
        /// 容器温度
        /// </summary>
        double Temperature { get; set; }

        /// <summary>
        /// 容器压强
        /// </summary>
        double Pressure { get; set; }

        /// <summary>
        /// 容器光强（不包含光束光强）
        /// </summary>
        double LightPower { get; set; }

        /// <summary>
        /// 容器是否通电
        /// </summary>
        bool IsElectric { get; set; }

        /// <summary>
        /// 容器是否有火焰
        /// </summary>
        bool IsOnFire { get; set; }

        /// <summary>
        /// 容器是否受冲击
        /// </summary>
        bool IsShock { get; set; }

        /// <summary>
        /// 容器是否搅拌
        /// </summary>
        bool IsStir { get; set; }

        /// <summary>
        /// 容器是否有光束
        /// </summary>
        bool IsBeamLight { get; set; }

        /// <summary>
        /// 单容器环境下,净释放的热量
        /// </summary>
        double PureHeatAmount { get; }

        /// <summary>
        /// 是否存在容器之间的热传递
        /// </summary>
        TransferHeatFlag HeatFlag { get; }

        /// <summary>
        /// 连接的容器 
        /// </summary>
        IContainer ConnectContainer { get; set; }

        /// <summary>
        /// 执行热传递，以热源容器为主
        /// </summary>
        /// <param name="heatAmount">热传递量</param>
        void TransferHeat(double heatAmount);

        /// <summary>
        /// 执行热传递(热容)，以热源容器为主
        /// </summary>
        /// <param name="heatAmount">热传递量</param>
        /// <param name="tempLimit">最终温度</param>
        void TransferHeat(double heatAmount, double tempLimit);

        /// <summary>
        /// 重置热量传递影响标识
        /// </summary>
        void ResetHeatFlag();

        /// <summary>
        /// 获取外界环境因素改变后引起的：温度/压强/容器内物品变化数据
        /// </summary>
        /// <returns>报告内容</returns>
        Events.DataStruct[] GetValueChangeData();

        /// <summary>
        /// 最大温度极限
        /// </summary>
        double MaxTempLimit { get; }

        /// <summary>
        /// 最小温度极限
        /// </summary>
        double MinTempLimit { get; }
    }

    /// <summary>
    /// 容器收集器
    /// </summary>
    internal interface IContainerCollector
    {
        /// <summary>
        /// 容器内所有的物品
        /// </summary>
        List<BaseArtifact> AllArtifacts { get; }

        /// <summary>
        /// 容器内外界可见的所有物品的信息
        /// </summary>
        List<ChemArtifactInfo> AllArtifactInfos { get; }

        /// <summary>
        /// 物品总质量
        /// </summary>
        double ArtifactTotalMass { get; }

        /// <summary>
        /// 容器内所有物品的质量总热容系数
        /// </summary>
        double SpecHeatCoefficient { get; }

        /// <summary>
        /// 重新获取容器内所有物品的质量总热容系数
        /// </summary>
        void UpdateSpecHeat();

        /// <summary>
        /// 重新获取容器内所有物品的对外界的信息
        /// </summary>
        void UpdateArtifactInfos();
    }
}
