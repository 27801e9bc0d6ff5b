using System.Collections.Generic;
using RalvoRo.ChemistryContainer.Events;
using VLabChemistryContainer;
using RalvoRo.ChemistryContainer;

namespace DallaVio
{
    /// <summary>
    /// Used as int values for container creation: 1 is container, 2 is pipe.
    /// </summary>
    public enum ChemistryContainerType
    {
        Container = 1,
        Pipe = 2
    }

    /// <summary>
    /// Internal to this assembly; its values are not exposed to callers of the public interfaces.
    /// </summary>
    internal enum ContainerType
    {
        OperateContainer = 1,
        OperateReactionEffectContainer = 2,
        OperateReactionPressureTransferEffectContainer = 3,
        OperatePressureTransferContainer = 4
    }

    public interface IBaseChemistryContainerComponent
    {
        string GetContainerID();

        bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount);
    }

#if DALLAVIO_FILTER_SECOND_COPY // a second copy of IBaseEventFilter: VLabEventFilter.cs's (on ISimulation.IEventFilter) is built
    /// <summary>
    /// Every filter receives container parameters through SetContainerPara, presumably before
    /// filtering.
    /// </summary>
    public interface IBaseEventFilter
    {
        void SetContainerPara(ContainerPara para);
    }
#endif

    public interface IPhenomenonEventFilter : IBaseEventFilter
    {
        void Filter(DrugPhenomenonEventArgs args);
    }

    public interface IReactionEventFilter : IBaseEventFilter
    {
        void Filter(DrugReactionEventArgs args);
    }

    /// <summary>
    /// One filter handles artifact, container and reaction data through separate methods, each
    /// given a key-value dictionary.
    /// </summary>
    public interface IDataEventsFilter : IBaseEventFilter
    {       
        void Filter(Dictionary<string, object> datas);

        void ContainerFilter(Dictionary<string, object> datas);

        void ReactionFilter(Dictionary<string, object> datas);
    }

    /// <summary>
    /// 物品列表数据过滤器
    /// </summary>
    public interface IArtifactListEventsFilter : IBaseEventFilter
    {
        void Filter(Dictionary<string, object> datas);
    }
}
