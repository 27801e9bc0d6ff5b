using Autofac;
using LanteVia;
using System;
using VLabChemistryContainer;
using ChemistryReactionEngine;
using ChemistryReactionEngine.Artifacts;
using RalvoRo.ChemistryContainer.Model;

namespace LanteVia
{
    /// <summary>
    /// Registered as a singleton, so every resolver shares one wrapper and the single underlying
    /// manager instance held below.
    /// </summary>
    [Autofac.Register(Singleton = true)]
    public class VLabChemistryContainerMgr : IVLabChemistryContainerMgr
    {
        //接口查询对象
        protected RalvoRo.ChemistryContainer.ChemistryContainerMgr chemistryContainerMgr =
            RalvoRo.ChemistryContainer.ChemistryContainerMgr.GetInstance();

        //接口功能扩展方法
        public void InitConfigPath(String path)
        {
            // Fetches the instance again instead of using the cached field; both refer to the same
            // manager only if GetInstance returns one shared object.
            RalvoRo.ChemistryContainer.ChemistryContainerMgr.GetInstance().Init(path);
        }

        /// <summary>
        /// The link is identified by both owner and channel pairs; the same four values are needed
        /// later to remove or open and close it.
        /// </summary>
        public bool CreateLink(String ownerID1, String channel1Name, String ownerID2, String channel2Name,
            bool isClosed)
        {
			return chemistryContainerMgr.CreateLink(ownerID1, channel1Name, ownerID2, channel2Name, isClosed);
        }


        /// <summary>
        /// Connects a channel of another owner into a channel of this container, at the given
        /// height; isClosed sets its starting state.
        /// </summary>
        public bool InsertChannel(String containerID, String containerChannelName, string ownerID, String channelName,
            double height, bool isClosed)
        {
			return chemistryContainerMgr.InsertChannel(containerID, containerChannelName,
				ownerID, channelName, height , isClosed);
		}


        
        /// <summary>
        /// Takes the same four identifiers used by InsertChannel, so the caller must keep them to
        /// undo an insertion.
        /// </summary>
        public bool RemoveChannel(String containerID, String containerChannelName, String ownerID, String channelName)
        {
			return chemistryContainerMgr.RemoveChannel(containerID, containerChannelName, ownerID, channelName);
		}



        public bool RemoveLink(String ownerID1, String channel1Name, String ownerID2, String channel2Name)
        {
			return chemistryContainerMgr.RemoveLink(ownerID1, channel1Name, ownerID2, channel2Name);

		}


        /// <summary>
        /// Opens or closes the link between two channels.
        /// </summary>
        /// <param name="ownerID1">The ID of the first owner entity.</param>
        /// <param name="channel1Name">The name of the first channel.</param>
        /// <param name="ownerID2">The ID of the second owner entity.</param>
        /// <param name="channel2Name">The name of the second channel.</param>
        /// <param name="isClosed">True to close the link, false to open it.</param>
        /// <returns>True if the link state was successfully set, otherwise False.</returns>
        public bool SetLinkChannelClosed(String ownerID1, String channel1Name, String ownerID2, String channel2Name,
            bool isClosed)
        {
			return chemistryContainerMgr.SetLinkChannelClosed(ownerID1, channel1Name, ownerID2,
				channel2Name, isClosed);
		}

        /// <summary>
        /// The height is passed through unchanged; no range check happens at this layer.
        /// </summary>
        public bool SetChannelLinkHeight(String ownerID, String channelName, double height)
        {
			return chemistryContainerMgr.SetChannelLinkHeight(ownerID, channelName, height);
		}

		/// <summary>
		/// This  function sets the transfer rate of heat between the containers.
		/// </summary>
		/// <param name="speed">The transfer rate of heat between the containers.</param>
		public void SetTransferHeatSpeed(double speed)
        {
			// Applies to heat transfer between containers as a whole, not to one link.
			chemistryContainerMgr.SetTransferHeatSpeed(speed);
		}


        /// <summary>
        /// Returns whatever the manager reports; the result is not checked or logged here.
        /// </summary>
        public bool UpdateHeatSource(String ownerID, double temperature, double releaseHeat)
        {
			return chemistryContainerMgr.UpdateHeatSource(ownerID, temperature, releaseHeat);
		}


        public bool RemoveHeatSource(String ownerID)
        {
			return chemistryContainerMgr.RemoveHeatSource(ownerID);
		}

        /// <summary>
        /// Forms a heat link between two owners, which RemoveLinkHeatContainer undoes with the same
        /// pair.
        /// </summary>
        public bool LinkHeatContainer(String ownerID1, String ownerID2)
		{
			return chemistryContainerMgr.LinkHeatContainer(ownerID1, ownerID2);
		}


        public bool RemoveLinkHeatContainer(String ownerID1, String ownerID2)
        {
			return chemistryContainerMgr.RemoveLinkHeatContainer(ownerID1, ownerID2);
		}


        public bool SetInsertChannelClosed(String ownerID, String channelName, bool isClosed)
        {
			return chemistryContainerMgr.SetInsertChannelClosed(ownerID, channelName, isClosed);
		}
    }
}
