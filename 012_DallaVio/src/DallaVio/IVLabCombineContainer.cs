/*
 * Declares a combined container bound as an entity. Its operations mirror IVLabChemistryContainer
 * but take a leading childName string naming the child that each call concerns. CreateContainer,
 * DestroyContainer and TransDrug are the only members without that parameter. Several
 * single-container members, such as the reaction filters, the angle setter and the mass and volume
 * queries, have no counterpart here.
 */
using System.Collections.Generic;
using ChemistryReactionEngine;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Interface;
using ASETool;

namespace DallaVio
{
    public interface IVLabCombineContainer : ISRBindEntity
    {
        string CreateContainer(int containerType);
        bool DestroyContainer();
        bool AddDrug(string childName, string channelName, int drugId, double amount, int phyType);
        double GetContainerVolume(string childName);
        bool ContainsComponent(string childName, string artID);
        bool FullWithAir(string childName);
        void SetContainerSpeedRate(string childName, double speedRate);
        double GetContainerSpeedRate(string childName);
        bool ContainsPhyType(string childName, int physicalType);
        void ClearDrugs(string childName);
        void RemoveDrug(string childName, string artID);
        bool TakeDrug(string childName, string channelName, string artID, double amount);
        /// <summary>
        /// Matches IBaseChemistryContainerComponent.TransDrug exactly, with no childName, so a
        /// transfer is described by channel, target owner, target channel, artifact ID and amount
        /// alone.
        /// </summary>
        bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount);
        bool SwitchChannel(string childName, string channelName, bool isClose);
        void SwitchHeatCheck(string childName, bool isCheck);
        void SwitchPressureCheck(string childName, bool isCheck);
        bool SetChannelRate(string childName, string channelName, double rate);
        bool SetChannelAngle(string childName, string channelName, double angle);
        double GetChannelPressure(string childName, string channelName);
        bool SetChannelPhysicalTypes(string childName, string channelName, List<int> physicalTypes);
        bool RemoveChannelPhysicalType(string childName, string channelName, int physicalType);
        bool AddChannelPhysicalType(string childName, string channelName, int physicalType);
        /// <summary>
        /// Only artifact and container filters are exposed per child; there is no reaction filter
        /// pair as on IVLabChemistryContainer.
        /// </summary>
        void RegisterArtifactNotifyFilter(string childName, IDataEventsFilter eventsFilter);
        void UnRegisterArtifactNotifyFilter(string childName, IDataEventsFilter eventsFilter);
        void RegisterContainerNotifyFilter(string childName, IDataEventsFilter eventsFilter);
        void UnRegisterContainerNotifyFilter(string childName, IDataEventsFilter eventsFilter);
        void SetContainerPropertys(string childName, Dictionary<string, string> containerPropertys);

        /// <summary>
        /// Two IDs appear here: childName for the child, and containerID for the linked container
        /// whose properties are updated.
        /// </summary>
        void UpdateLinkContainerPropertys(string childName, string containerID, Dictionary<string, string> containerPropertys);

        void RemoveLinkContainerPropertys(string childName, string containerID);

        /// <summary>
        /// Records are read and recovered one child at a time, with each call naming the child.
        /// </summary>
        ContainerRecord GetContainerRecord(string childName);

        void RecoverContainerRecord(string childName, ContainerRecord data);
    }
}
