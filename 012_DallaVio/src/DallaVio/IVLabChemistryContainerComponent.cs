/*
 * Declares the component side of a chemistry container: filter subscriptions for artifact,
 * container, artifact-list and phenomenon events, string properties of the container and of linked
 * containers, level queries, drug transfers, and channel and angle settings. It extends
 * IBaseChemistryContainerComponent, which supplies GetContainerID and TransDrug, and adds the
 * type-based and block transfers next to them. Check callbacks are plain parameterless Action
 * delegates, added and removed through their own pair.
 */
using System;
using System.Collections.Generic;
using ASETool;
namespace DallaVio
{
    public interface IVLabChemistryContainerComponent : IBaseChemistryContainerComponent
    {
        void RegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter);
        void UnRegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter);

        void RegisterContainerNotifyFilter(IDataEventsFilter eventsFilter);
        void UnRegisterContainerNotifyFilter(IDataEventsFilter eventsFilter);

        void RegisterArtifaceListNotifyFilter(IArtifactListEventsFilter eventsFilter);
        void UnRegisterArtifaceListNotifyFilter(IArtifactListEventsFilter eventsFilter);

        void RegisterPhenomenonNotifyFilter(IPhenomenonEventFilter eventsFilter);
        void UnRegisterPhenomenonNotifyFilter(IPhenomenonEventFilter eventsFilter);

        string GetContainerProperty(string key);

        bool SetContainerProperty(string key, string value);

        /// <summary>
        /// Linked-container properties are read either as a whole map for one container ID or as
        /// one named value.
        /// </summary>
        Dictionary<string, string> GetLinkContainerPropertys(string containerID);

        string GetLinkContainerProperty(string containerID , string propName);

        /// <summary>
        /// GetLevel takes only a volume, while GetLiquidLevel also takes a channel name and an
        /// angle.
        /// </summary>
        double GetLevel(double volume);

        double GetLiquidLevel(string channelName, double angle, double volume);

        double GetContainerVolume();

        bool TransDrugByType(string channelName, string toOwnerID,
            string toOwnerChannelName, double amount, int physicalType);
        void TransPhyTypeDrug(string channelName, string toOwnerID, string toOwnerChannelName,
            double amount, int physicalType);

        /// <summary>
        /// Moves by artifact ID with no amount, unlike TransDrug and TransDrugByType, which both
        /// take a double amount.
        /// </summary>
        void TransBlockDrug(string channelName, string toOwnerID,
            string toOwnerChannelName, string artID);

        bool IsChannelClosed(string channelName);

        bool SetChannelAngle(string channelName, double angle);

        bool SetContainerAngle(double angle);

        void RegeisterCheckDelegate(Action checkDelegate);

        void UnRegeisterCheckDelegate(Action checkDelegate);

		void SwitchStirState(bool isStir);

        /// <summary>
        /// Returns an IArtFutureData from the container library's Interface namespace instead of a
        /// success flag.
        /// </summary>
        RalvoRo.ChemistryContainer.Interface.IArtFutureData TakeLiquidDrug(double amount);

        void AddArtIdDrug(string ArtID);

		double GetArtifactMass(string matName, int phyType);
        double GetArtifactVolume(string matName, int phyType);
        double GetArtifactMass(int phyType);
        double GetArtifactVolume(int phyType);

        bool AddDrug(string channelName, int drugId, double amount, int phyType);

        /// <summary>
        /// Returns the container's data as a string-to-object dictionary.
        /// </summary>
        Dictionary<string, object> GetConatiner();
    }
}
