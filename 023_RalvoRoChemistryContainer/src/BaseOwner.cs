/*
 * Holds an owner's named channels and the links to other owners' channels, and lets callers change
 * channel settings. The public setters check their arguments and look the channel up at once. The
 * change itself is queued on ChemistryContainerMgr's owner action queue, tagged with OwnerPara,
 * and applied later. Pressure reads and link checks go straight to the Channel objects. Subclasses
 * fill internal_channels and override the empty per-step hooks, and ProcessPost raises
 * OnProcessorPostNotify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryContainer
{
    abstract class BaseOwner
    {
        internal string ownerID;
        internal string name;

        public event EventHandler<EventArgs> OnProcessorPostNotify;
        public OwnerParameter OwnerPara { get; protected set; }
        abstract internal void OnDestroy();

        /// <summary>
        /// A null or empty name is rejected with an error log and the previous name is kept; the
        /// return value tells the caller which of these happened.
        /// </summary>
        protected bool SetName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                this.name = name;
                return true;
            }
            Logger.ErrorLog("Config Error! Name is Null");
            return false;
        }

        protected void RemoveAllLink()
        {
            // Asks every channel this owner holds to drop its link; the channels themselves stay
            // in internal_channels.
            foreach (var internalChannel in internal_channels)
            {
                internalChannel.Value.RemoveLink();
            }
        }

        /// <summary>
        /// Fills the three ref outputs in this order: the linked owner from the manager, then that
        /// owner's channel named toOwnerChannelName, then this owner's channel named channelName.
        /// It returns false at the first lookup that fails, so any output after that point keeps
        /// the value the caller passed in.
        /// </summary>
        protected bool CheckOwnerChannel(string channelName, string toOwnerID, string toOwnerChannelName, ref Channel channel, ref ReactionOwner linkOwner, ref Channel toChannel)
        {
            linkOwner = ChemistryContainerMgr.GetInstance().GetReactionOwner(toOwnerID, toOwnerChannelName);
            if (linkOwner == null)
            {
                return false;
            }
            toChannel = linkOwner.GetChannelByName(toOwnerChannelName);
            if (toChannel == null)
            {
                return false;
            }
            channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checks run in order: a null channel logs and fails, a closed channel fails without a
        /// log, and a channel that refuses phyType logs and fails.
        /// </summary>
        public bool ChannelAllowTransDrug(Channel channel, PhysicalType phyType)
        {
            if (channel == null)
            {
                #region log
                Logger.ErrorLog("{0} Channel is Null",name);
                #endregion
                return false;
            }
            if (channel.IsClose)
            {
                return false;
            }
            if (!channel.AllowPhysicalTypePass(phyType))
            {
                #region log
                Logger.ErrorLog("{0}-{1} Can Not Pass PhyType {2}", name,channel.Name,phyType.ToString());
                #endregion
                return false;
            }
            return true;
        }

        /// <summary>
        /// 拿到另外一个物体的管道压力
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal double GetChannelPressure(Channel channel)
        {
            // 可能链接别人的Pipe，也可能自己是一个Pipe,现象会导致些值为假
            if (internal_channels.ContainsValue(channel))
            {
                // A channel held by this owner reports its own Pressure.
                return channel.Pressure;
            }
            else if (external_channels.Contains(channel))
            {
                // For a channel of another owner, the pressure comes from its link data. With no
                // link it returns -1, the same value given for a channel found in neither
                // collection.
                if (channel.Linkdata != null)
                {
                    return channel.Linkdata.pressure;
                }
                return -1;
            }
            return -1;
        }

        internal void AddExternalChannel(Channel channel)
        {
            external_channels.Add(channel);

            double val = GetChannelPressure(external_channels[external_channels.Count - 1]);
            if (external_channels[external_channels.Count - 1].Linkdata != null)
            {
                external_channels[external_channels.Count - 1].Linkdata.SetPressure(val);
            }
            // The log reads channel.Owner, so the channel must have an owner set before it is
            // added.
            Logger.InfoLog(
                "{0} Add External Contianer Channel {1}-{2},OwnerID:{3},LinkOwnerID:{4}",
                name,channel.Owner.Name,channel.Name,ownerID, channel.Owner.OwnerID);
        }

        internal void RemoveExternalChannel(Channel channel)
        {
            // Only the list entry is removed; the channel's link is left as it is. A channel not
            // in the list is ignored by List.Remove, but the log line is still written.
            external_channels.Remove(channel);
            Logger.InfoLog(
                "{0} Remove External Channel {1}-{2},OwnerID:{3},LinkOwnerID:{4}", name, channel.Owner.Name, channel.Name, ownerID, channel.Owner.OwnerID);
        }

        protected void RemoveAllExternalChannel()
        {
            if (external_channels == null)
            {
                return;
            }
            // Walking by index from the end keeps the loop valid if RemoveLink takes entries out
            // of external_channels; Clear then empties whatever is left.
            for (int i = external_channels.Count - 1; i >= 0; --i)
            {
                external_channels[i]?.RemoveLink();
            }
            external_channels.Clear();
        }

        internal Channel GetChannelByName(string channelName)
        {
            // The lookup uses the exact key. A missing name logs an error and yields null, which
            // every caller here treats as failure.
            if (internal_channels.TryGetValue(channelName, out Channel channel))
            {
                return channel;
            }
            #region log
            Logger.ErrorLog("{0}-{1} Find Channel Failed", name,channelName);
            #endregion
            return null;
        }

        public bool SwitchChannel(string channelName, bool isClose)
        {
            if (!DataHelper.CheckChannelName(channelName))
            {
                return false;
            }
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            // Returning true means the change was queued, not applied. The lambda captures channel
            // and isClose and runs when the manager processes its queue.
            AddOperate(() => { channel.SetClosed(isClose); });
            return true;
        }

        public bool SetChannelRate(string channelName, double rate)
        {
            // Zero and negative rates are both rejected, because isAllowZero is false.
            if (!DataHelper.CheckChannelName(channelName) || !DataHelper.CheckAmount(rate, false))
            {
                return false;
            }
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddOperate(() => { channel.SetRate(rate); });
            return true;
        }

        public bool SetChannelAngle(string channelName, double angle)
        {
            // The angle must lie between 0 and 180, both ends included.
            if (!DataHelper.CheckChannelName(channelName) || !DataHelper.CheckAngle(angle))
            {
                return false;
            }
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddOperate(() => { channel.SetAngle(angle); });
            return true;
        }

        public double GetChannelPressure(string channelName)
        {
            if (!DataHelper.CheckChannelName(channelName))
            {
                return -1;
            }
            // An invalid name and a missing channel both give -1. Unlike the Channel overload,
            // this reads the channel's own Pressure and never looks at link data.
            return GetChannelByName(channelName)?.Pressure ?? -1;
        }

        public bool SetChannelPhysicalTypes(string channelName, List<int> physicalTypes)
        {
            if (!DataHelper.CheckChannelName(channelName))
            {
                return false;
            }
            // physicalTypes must not be null. Every int is cast to PhysicalType as given,
            // including values the enum does not name.
            List<PhysicalType> types = new List<PhysicalType>();
            physicalTypes.ForEach(i => types.Add((PhysicalType)i));
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddOperate(() => { channel.SetPhysicalTypes(types); });
            return true;
        }

        public bool RemoveChannelPhysicalType(string channelName, int physicalType)
        {
            if (!DataHelper.CheckChannelName(channelName))
            {
                return false;
            }
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddOperate(() => { channel.RemovePhysicalType((PhysicalType)physicalType); });
            return true;
        }

        public bool AddChannelPhysicalType(string channelName, int physicalType)
        {
            if (!DataHelper.CheckChannelName(channelName))
            {
                return false;
            }
            Channel channel = GetChannelByName(channelName);
            if (channel == null)
            {
                return false;
            }
            AddOperate(() => { channel.AddPhysicalType((PhysicalType)physicalType); });
            return true;
        }

        public bool IsChannelClosed(string channelName)
        {
            if (!DataHelper.CheckChannelName(channelName))
            {
                return true;
            }
            // An invalid name or a missing channel counts as closed, so a bad name reads the same
            // as a closed channel.
            return GetChannelByName(channelName)?.IsClose ?? true;
        }
        /// <summary>
        /// These per-step hooks do nothing unless a subclass overrides them.
        /// </summary>
        internal virtual void UpdateEngineData()
        {

        }
        internal virtual void TransferCheck()
        {

        }

        internal virtual void TransferDrug()
        {

        }

        internal virtual void HeatCheck()
        {

        }

        internal virtual void TransferHeats()
        {

        }

        internal virtual void ProcessPost()
        {
            // Raised with this owner as sender and EventArgs.Empty; if there are no handlers,
            // nothing happens.
            OnProcessorPostNotify?.Invoke(this, EventArgs.Empty);
        }

        private void AddOperate(Action action)
        {
            // Each queued action carries this owner's OwnerPara, so the queue entry reports
            // IsActive as false once that parameter's isDestroy is set.
            ChemistryContainerMgr.GetInstance().EnOwnerActionQueue(new OwnerActionQueue(action, OwnerPara));
        }

        
        /// <summary>
        /// Channels this owner itself holds, keyed by channel name; GetChannelByName and the
        /// pressure lookup read this dictionary.
        /// </summary>
        public Dictionary<string,Channel> internal_channels = new Dictionary<string, Channel>();
        /// <summary>
        /// Channels of other owners linked to this one. The list reference is fixed, but its
        /// contents change through AddExternalChannel, RemoveExternalChannel and
        /// RemoveAllExternalChannel.
        /// </summary>
        public readonly List<Channel> external_channels = new List<Channel>();
    }

}
