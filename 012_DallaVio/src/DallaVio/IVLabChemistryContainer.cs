/*
 * Declares the contract for one chemistry container that is bound as an entity: creating and
 * destroying it, adding, taking and transferring drugs through named channels, setting channel and
 * container angles, querying volumes and masses, and subscribing data filters. Each filter kind is
 * added and removed through a matching Register/UnRegister pair. Container state can be read out
 * as a ContainerRecord and passed back through RecoverContainerRecord.
 */
using System.Collections.Generic;
using ASETool;
using RalvoRo.ChemistryContainer;

namespace DallaVio
{
    public interface IVLabChemistryContainer : ISRBindEntity
    {
        /// <summary>
        /// The container kind is passed as a bare int, so no enum is enforced at compile time, and
        /// the result comes back as a string.
        /// </summary>
        string CreateContainer(int type);
        bool DestroyContainer();
        bool AddDrug(string channelName, int drugId, double amount, int phyType);
        double GetContainerVolume();
        bool ContainsComponent(string artID);
        bool FullWithAir();
        void SetContainerSpeedRate(double speedRate);
        double GetContainerSpeedRate();
        bool ContainsPhyType(int physicalType);
        void ClearDrugs();
        void RemoveDrug(string artID);
        bool TakeDrug(string channelName, string artID, double amount);
        bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount);
        /// <summary>
        /// Selects by a physicalType int rather than by artifact ID; TransPhyTypeDrug takes the
        /// same arguments but returns nothing.
        /// </summary>
        bool TransDrugByType(string channelName, string toOwnerID, string toOwnerChannelName, double amount,
            int physicalType);
        void TransPhyTypeDrug(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int physicalType);
        bool SwitchChannel(string channelName, bool isClose);
        void SwitchHeatCheck(bool isCheck);
        void SwitchPressureCheck(bool isCheck);
        bool SetChannelRate(string channelName, double rate);
        bool SetChannelAngle(string channelName, double angle);
        double GetChannelPressure(string channelName);
        bool SetContainerAngle(double angle);
        bool SetChannelPhysicalTypes(string channelName, List<int> physicalTypes);
        bool RemoveChannelPhysicalType(string channelName, int physicalType);
        bool AddChannelPhysicalType(string channelName, int physicalType);
        /// <summary>
        /// Artifact and container filters share the IDataEventsFilter type, while reaction filters
        /// use IReactionEventFilter.
        /// </summary>
        void RegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter);
        void UnRegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter);
        void RegisterContainerNotifyFilter(IDataEventsFilter eventsFilter);
        void UnRegisterContainerNotifyFilter(IDataEventsFilter eventsFilter);
        void RegisterReactionNotifyFilter(IReactionEventFilter eventsFilter);
        void UnRegisterReactionNotifyFilter(IReactionEventFilter eventsFilter);
        void AddContainerPropertys(Dictionary<string,string> propertys);
        void SetContainerPropertys(Dictionary<string, string> containerPropertys);

        /// <summary>
        /// Link properties are addressed by a second container ID as well as by this container, and
        /// RemoveLinkContainerPropertys takes only that ID.
        /// </summary>
        void UpdateLinkContainerPropertys(string containerID, Dictionary<string, string> containerPropertys);

        void RemoveLinkContainerPropertys(string containerID);
        void SetMaxPressure(bool isMaxPressure);
        /// <summary>
        /// The overloads of GetArtifactVolume and GetArtifactMass differ only in whether a material
        /// name accompanies the phyType int.
        /// </summary>
        double GetArtifactVolume(string matName, int phyType);
        double GetArtifactMass(string matName, int phyType);
        double GetArtifactVolume(int phyType);
        double GetArtifactMass(int phyType);
        /// <summary>
        /// Takes the wanted property names plus a ParaData array and returns a list of
        /// string-to-object dictionaries.
        /// </summary>
        List<Dictionary<string, object>> GetArtifactsPropertys(List<string> propNames , ParaData[] paradatas);
		void SwitchStirState(bool isStir);
		void SetContainerLightPower(double lightPower);

		/// <summary>
		/// GetContainerRecord and RecoverContainerRecord exchange the same ContainerRecord type, so
		/// a record read here can be handed back later.
		/// </summary>
		ContainerRecord GetContainerRecord();

		void RecoverContainerRecord(ContainerRecord data);

	}
}
