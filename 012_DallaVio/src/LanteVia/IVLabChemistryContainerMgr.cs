using System;
using ChemistryReactionEngine;
using VLabChemistryContainer;
using RalvoRo.ChemistryContainer.Model;
using RalvoRo.ChemistryContainer;

namespace LanteVia
{
    /// <summary>
    /// Channel links are addressed by owner ID plus channel name; heat links are addressed by owner
    /// IDs only.
    /// </summary>
    public interface IVLabChemistryContainerMgr
    {
        /// <summary>
        /// Passes a configuration path to the underlying manager; callers should call it before the
        /// other members.
        /// </summary>
        void InitConfigPath(String path);

        /// <summary>
        /// Creates a channel link between two containers.
        /// </summary>
        /// <param name="ownerID1">The ID of the first container.</param>
        /// <param name="channel1Name">The name of the first channel in the first container.</param>
        /// <param name="ownerID2">The ID of the second container.</param>
        /// <param name="channel2Name">The name of the second channel in the second container.</param>
        /// <param name="isClosed">The check state of the link, true if closed, false if open.</param>
        /// <returns>True if the link is successfully created, otherwise false.</returns>
        bool CreateLink(String ownerID1, String channel1Name, String ownerID2, String channel2Name, bool isClosed);
        
        /// <summary>
        /// Removes a link between two containers based on their IDs and channel names.
        /// </summary>
        /// <param name="ownerID1">The ID of the first container.</param>
        /// <param name="channel1Name">The name of the channel in the first container.</param>
        /// <param name="ownerID2">The ID of the second container.</param>
        /// <param name="channel2Name">The name of the channel in the second container.</param>
        /// <returns>True if the link is removed successfully, otherwise false.</returns>
        bool RemoveLink(String ownerID1, String channel1Name, String ownerID2, String channel2Name);
        
        /// <summary>
        /// Inserts a channel into a container.
        /// </summary>
        /// <param name="containerID">The ID of the container to insert the channel into.</param>
        /// <param name="containerChannelName">The name of the channel to be inserted.</param>
        /// <param name="ownerID">The ID of the entity linked to the channel.</param>
        /// <param name="channelName">The name of the entity linked to the channel, which needs to be a channel of an object.</param>
        /// <param name="height">The height of the container, based on the liquid surface in the container.</param>
        /// <param name="isClosed">The state of the channel, where false indicates open, and true indicates closed.</param>
        /// <returns>Returns true if the channel is inserted successfully, otherwise returns false.</returns>
        bool InsertChannel(String containerID, String containerChannelName, string ownerID, String channelName, double height, bool isClosed);
        
        /// <summary>
        /// Removes a channel from a container.
        /// </summary>
        /// <param name="containerID">The ID of the container from which to remove the channel.</param>
        /// <param name="containerChannelName">The name of the container channel to be removed.</param>
        /// <param name="ownerID">The ID of the entity connected by the channel to be removed.</param>
        /// <param name="channelName">The name of the entity connected by the channel to be removed.</param>
        /// <returns>Returns true if the channel is successfully removed, otherwise false.</returns>
        bool RemoveChannel(String containerID, String containerChannelName, String ownerID, String channelName);
        
        /// <summary>
        /// Opens or closes the specified channel in a container.
        /// </summary>
        /// <param name="ownerID">The ID of the entity linked to the given channel.</param>
        /// <param name="channelName">The name of the entity linked to the channel to be opened/closed.</param>
        /// <param name="isClosed">True if the channel is closed, else false.</param>
        /// <returns>True if the channel is successfully opened/closed, otherwise false.</returns>
        bool SetInsertChannelClosed(String ownerID, String channelName, bool isClosed);
        
        /// <summary>
        /// Opens or closes the link between two channels.
        /// </summary>
        /// <param name="ownerID1">The ID of the first owner entity.</param>
        /// <param name="channel1Name">The name of the first channel.</param>
        /// <param name="ownerID2">The ID of the second owner entity.</param>
        /// <param name="channel2Name">The name of the second channel.</param>
        /// <param name="isClosed">True to close the link, false to open it.</param>
        /// <returns>True if the link state was successfully set, otherwise False.</returns>
        bool SetLinkChannelClosed(String ownerID1, String channel1Name, String ownerID2, String channel2Name, bool isClosed);
        
        /// <summary>
        /// Sets the height of a channel link in a container.
        /// </summary>
        /// <param name="ownerID">The ID of the entity linked to the channel.</param>
        /// <param name="channelName">The name of the entity linked to the channel, which needs to be a channel of an object.</param>
        /// <param name="height">The height to set for the channel link.</param>
        /// <returns>
        /// Returns true if the channel link height is successfully set, otherwise false.
        /// </returns>
        bool SetChannelLinkHeight(String ownerID, String channelName, double height);

        
        /// <summary>
        /// This  function sets the transfer rate of heat between the containers.
        /// </summary>
        /// <param name="speed">The transfer rate of heat between the containers.</param>
        void SetTransferHeatSpeed(double speed);

        /// <summary>
        /// Updates a heat source with the given owner ID, temperature and release heat.
        /// </summary>
        /// <param name="ownerID">The owner ID of the heat source.</param>
        /// <param name="temperature">The new temperature of the heat source.</param>
        /// <param name="releaseHeat">The new release heat of the heat source.</param>
        /// <returns>
        /// True if the heat source is successfully updated,
        /// otherwise false.
        /// </returns>
        bool UpdateHeatSource(String ownerID, double temperature, double releaseHeat);
        
        /// <summary>
        /// Removes a heat source owned by the given owner ID.
        /// </summary>
        /// <param name="ownerID">The owner ID of the heat source.</param>
        /// <returns>True if the heat source was successfully removed, false otherwise.</returns>
        bool RemoveHeatSource(String ownerID);
        
        /// <summary>
        /// Links two heat containers together.
        /// </summary>
        /// <param name="ownerID1">The ID of the first container.</param>
        /// <param name="ownerID2">The ID of the second container.</param>
        /// <returns>True if the link is created, false otherwise.</returns>
        bool LinkHeatContainer(String ownerID1, String ownerID2);
        
        /// <summary>
        /// Removes the heat container link between two owners.
        /// </summary>
        /// <param name="ownerID1">The ID of the first owner.</param>
        /// <param name="ownerID2">The ID of the second owner.</param>
        /// <returns>True if the link is deleted, false otherwise.</returns>
        bool RemoveLinkHeatContainer(String ownerID1, String ownerID2);
    }
}
