/*
 * Exposes a chemistry container through the IVLabChemistryContainer interface by attaching a
 * VLabChemistryContainerComponent in Bind and forwarding every other public call to it with the
 * same arguments, returning its result unchanged. The component reference is the only state kept
 * here, so Bind must succeed before any other member is used; until then containerComponent is
 * null and each forwarding call throws NullReferenceException. A typical order is Bind, then
 * CreateContainer to create and bind the mechanism-layer container, then the drug, channel and
 * filter calls, and DestroyContainer at the end.
 */
using System.Collections.Generic;
using Autofac;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Interface;

using ASETool;

namespace DallaVio
{
	[Register]
	public class VLabChemistryContainer : SRBaseBindEntity, IVLabChemistryContainer
    {
		/// <summary>
		/// The component is attached only when the base bind succeeds and GO exists; otherwise the
		/// bind is reported as failed.
		/// </summary>
		public override bool Bind(ulong entityID)
		{
			// The base bind runs first and its result alone decides whether a component is added;
			// a false result makes the whole call return false even when an earlier Bind already
			// stored a component.
			bool ret = base.Bind(entityID);
			if (ret && null != GO)
			{
                // Each successful Bind adds a new component and replaces the stored reference, so
                // any previous component is no longer reachable through this wrapper.
                containerComponent =GO.AddComponent<VLabChemistryContainerComponent>();
			}
			return ret && null != containerComponent;
		}

		public bool AddChannelPhysicalType(string channelName, int physicalType)
		{
			return containerComponent.AddChannelPhysicalType(channelName, physicalType);
		}

		public bool AddDrug(string channelName, int drugId, double amount, int phyType)
        {
			return containerComponent.AddDrug(channelName, drugId, amount, phyType);
        }

		public void ClearDrugs()
		{
			containerComponent.ClearDrugs();
		}

		public bool ContainsComponent(string artID)
		{
			return containerComponent.ContainsComponent(artID);
		}

		public bool ContainsPhyType(int physicalType)
		{
			return containerComponent.ContainsPhyType(physicalType);
		}

		/// <summary>
		/// Returns the ID of the newly created container, or null when creation or binding fails;
		/// on success the component registers itself with ContainerMgr under that ID.
		/// </summary>
		public string CreateContainer(int type)
		{
			return containerComponent.CreateContainer(type);
        }

        /// <summary>
        /// The component detaches from its container's events and clears its cached data before the
        /// container is removed from ContainerMgr; the result reports whether the owner was
        /// removed.
        /// </summary>
        public bool DestroyContainer()
        {
           return containerComponent.DestroyContainer();
        }

        public bool FullWithAir()
        {
           return containerComponent.FullWithAir();
        }

		public double GetChannelPressure(string channelName)
		{
			return containerComponent.GetChannelPressure(channelName);
		}

		public double GetContainerSpeedRate()
		{
			return containerComponent.GetContainerSpeedRate();
		}

		public double GetContainerVolume()
		{
			return containerComponent.GetContainerVolume();
		}

        /// <summary>
        /// Filter registration and unregistration are queued by the component and take effect only
        /// when the container next reports that its processing pass finished, not at once.
        /// </summary>
        public void RegisterContainerNotifyFilter(IDataEventsFilter eventsFilter)
        {
            containerComponent.RegisterContainerNotifyFilter(eventsFilter);
        }

        public void RegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter)
        {
            containerComponent.RegisterArtifactNotifyFilter(eventsFilter);
        }

        public bool RemoveChannelPhysicalType(string channelName, int physicalType)
		{
			return containerComponent.RemoveChannelPhysicalType(channelName, physicalType);
		}

		public void RemoveDrug(string artID)
		{
			containerComponent.RemoveDrug(artID);
		}

		public bool SetChannelAngle(string channelName, double angle)
		{
			return containerComponent.SetChannelAngle(channelName, angle);
		}

		public bool SetChannelPhysicalTypes(string channelName, List<int> physicalTypes)
		{
			return containerComponent.SetChannelPhysicalTypes(channelName, physicalTypes);
		}

		public bool SetChannelRate(string channelName, double rate)
		{
			return containerComponent.SetChannelRate(channelName, rate);
		}

		public void SetContainerSpeedRate(double speedRate)
		{
			containerComponent.SetContainerSpeedRate(speedRate);
		}

		public bool SwitchChannel(string channelName, bool isClose)
		{
			return containerComponent.SwitchChannel(channelName, isClose);
		}

		public void SwitchHeatCheck(bool isCheck)
		{
			containerComponent.SwitchHeatCheck(isCheck);
		}
       
        public void SwitchPressureCheck(bool isCheck)
        {
            containerComponent.SwitchPressureCheck(isCheck);
        }

        public bool TakeDrug(string channelName, string artID, double amount)
		{
			return containerComponent.TakeDrug(channelName, artID, amount);	
		}

		/// <summary>
		/// The component moves the drug identified by artID through TransArtIdDrug on its bound
		/// container.
		/// </summary>
		public bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
		{
			return containerComponent.TransDrug(channelName, toOwnerID, toOwnerChannelName, artID, amount);
		}

		public bool TransDrugByType(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int physicalType)
		{
			return containerComponent.TransDrugByType(channelName, toOwnerID, toOwnerChannelName, amount, physicalType);
		}

		/// <summary>
		/// Unlike TransDrugByType, this variant returns nothing, so the caller cannot tell whether
		/// the transfer happened.
		/// </summary>
		public void TransPhyTypeDrug(string channelName,string toOwnerID, string toOwnerChannelName, double amount, int physicalType)
		{
			 containerComponent.TransPhyTypeDrug(channelName, toOwnerID, toOwnerChannelName, amount, physicalType);
		}

        public void UnRegisterContainerNotifyFilter(IDataEventsFilter eventsFilter)
        {
            containerComponent.UnRegisterContainerNotifyFilter(eventsFilter);
        }

        public void UnRegisterArtifactNotifyFilter(IDataEventsFilter eventsFilter)
        {
            containerComponent.UnRegisterArtifactNotifyFilter(eventsFilter);
        }
		
		public void RegisterReactionNotifyFilter(IReactionEventFilter eventsFilter)
        {
			containerComponent.RegisterReactionNotifyFilter(eventsFilter);
        }

		public void UnRegisterReactionNotifyFilter(IReactionEventFilter eventsFilter)
		{
			containerComponent.UnRegisterReactionNotifyFilter(eventsFilter);
		}

		/// <summary>
		/// Add merges entries into the component's current property dictionary and overwrites equal
		/// keys, while Set replaces that dictionary with the caller's own instance.
		/// </summary>
		public void AddContainerPropertys(Dictionary<string, string> propertys)
        {
			containerComponent.AddContainerPropertys(propertys);
        }

		public void SetContainerPropertys(Dictionary<string, string> containerPropertys)
        {
			containerComponent.SetContainerPropertys(containerPropertys);
        }

		public void UpdateLinkContainerPropertys(string containerID, Dictionary<string, string> containerPropertys)
        {
			containerComponent.UpdateLinkContainerPropertys(containerID, containerPropertys);
        }

		public void RemoveLinkContainerPropertys(string containerID)
        {
			containerComponent.RemoveLinkContainerPropertys(containerID);
        }

		public void SetMaxPressure(bool isMaxPressure)
        {
			containerComponent.SetMaxPressure(isMaxPressure);
        }

		public void SwitchStirState(bool isStir)
        {
			containerComponent.SwitchStirState(isStir);
        }

		public bool SetContainerAngle(double angle)
        {
			return containerComponent.SetContainerAngle(angle);
        }

		public double GetArtifactVolume(string matName, int phyType)
        {
			return containerComponent.GetArtifactVolume(matName, phyType);
		}

		public double GetArtifactMass(string matName, int phyType)
        { 
			return containerComponent.GetArtifactMass(matName, phyType);
        }

		/// <summary>
		/// The overloads taking only a physical type return totals cached at the last processing
		/// notification, while those with a material name query the bound container directly.
		/// </summary>
		public double GetArtifactVolume(int phyType)
        {
			return containerComponent.GetArtifactVolume(phyType);
        }

		public double GetArtifactMass(int phyType)
        {
			return containerComponent.GetArtifactMass(phyType);
        }

		public List<Dictionary<string, object>> GetArtifactsPropertys(List<string> propNames, ParaData[] paradatas)
        {
			return containerComponent.GetArtifactsPropertys(propNames, paradatas);
        }

		public void SetContainerLightPower(double lightPower)
        {
			containerComponent.SetContainerLightPower(lightPower);
        }

		/// <summary>
		/// Returns null when the component has no bound container.
		/// </summary>
		public ContainerRecord GetContainerRecord()
		{
			return containerComponent.GetContainerRecord();
		}

		public void RecoverContainerRecord(ContainerRecord data)
		{
			containerComponent.RecoverContainerRecord(data);
		}

		/// <summary>
		/// Set only by Bind; null until Bind adds the component.
		/// </summary>
		VLabChemistryContainerComponent containerComponent = null;
	}
}
