/*
 * Builds a composite owner from configuration: TransferContainers and TransferPipes are created as
 * children, their channels are merged into this owner's channel table, and the configured links
 * are wired between them. SetContainerType runs the steps in a fixed order: name, containers,
 * pipes, a check that at least two children exist, and links last, because link entries look
 * children up by name in owners. After that, each simulation phase (engine data, transfer check,
 * transfer, heat check, heat transfer, post-processing, destroy) is forwarded to every child.
 * channelOwners remembers which child each merged channel came from.
 */
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryContainer.Interface;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer
{

    /// <summary>
    /// 组合容器Owner
    /// </summary>
    internal class CombineOwner : BaseOwner, ICombineOwner
    {

        /// <summary>
        /// Children keyed by their Name, so a second child with the same name replaces the first.
        /// channelOwners maps each merged channel key to the child that owns it.
        /// </summary>
        protected Dictionary<string, ReactionOwner> owners = new Dictionary<string, ReactionOwner>();
        protected Dictionary<string, ReactionOwner> channelOwners = new Dictionary<string, ReactionOwner>();
        internal bool SetContainerType(int type)
        {
            var data = ChemistryContainerData.GetInstance().Containerconfig.GetCombineContainerDataByType(type);
            if (data == null)
            {
                Logger.ErrorLog("Config Error!Type:{0}", type.ToString());
                return false;
            }
            if (!SetName(data.ContainerName))
            {
                return false;
            }
            if (!CreateContainers(data.ContainerDatas))
            {
                return false;
            }
            if (!CreatePipes(data.PipeDatas))
            {
                return false;
            }
            // Checked only after containers and pipes are built, so any children created so far
            // stay in owners when this returns false.
            if (owners == null || owners.Count <= 1)//组合容器中的容器或管路必须超过1个
            {
                return false;
            }
            if (!CreateLink(data.LinkDatas))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 创建容器
        /// </summary>
        /// <param name="containerDatas"></param>
        /// <returns></returns>
        protected bool CreateContainers(ContainerData[] containerDatas)
        {
            //数据有效性
            var valid = containerDatas != null && containerDatas.Length > 0;
            // A null or empty array counts as success and creates nothing, so a composite may
            // consist of pipes only.
            if (!valid)
            {
                return true;
            }
            var result = true;
            foreach(var d in containerDatas)
            {
                // Only entries whose ContainerType is "TransContainer" are built. Other entries
                // are passed over and do not affect the result.
                if (d.ContainerType.Equals("TransContainer"))
                {
                    var container = new TransferContainer();
                    result = container.SetContainerData(d);
                    if(!result)
                    {
                        // Stops at the first child that fails set-up and returns false. Children
                        // added earlier stay registered.
                        break;
                    }
                    owners[container.Name] = container;
                    // ownerID is rewritten for every child and ends as "C" plus the last child's
                    // id. With containers of id 5 and 6 followed by a pipe of id 9, it ends as
                    // "C9", because CreatePipes runs after this method.
                    ownerID = "C" + container.OwnerID;
                    foreach(var channel in container.internal_channels)
                    {
                        // Channels from different children that share a key overwrite each other
                        // here and in channelOwners; the later child wins.
                        internal_channels[channel.Key] = channel.Value;
                        channelOwners[channel.Key] = container;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 创建管道
        /// </summary>
        /// <param name="pipeDatas"></param>
        /// <returns></returns>
        protected bool CreatePipes(PipeData[] pipeDatas)
        {
            //数据有效性
            var valid = pipeDatas != null && pipeDatas.Length > 0;
            if(!valid)
            {
                return true;
            }
            var result = true;
            foreach (var d in pipeDatas)
            {
                var pipe = new TransferPipe();
                result = pipe.SetPipeData(d);
                if (!result)
                {
                    break;
                }
                owners[pipe.Name] = pipe;
                // Same overwrite of ownerID as for containers, so when any pipe exists the
                // composite id comes from the last pipe.
                ownerID = "C"+pipe.OwnerID;
                foreach (var channel in pipe.internal_channels)
                {
                    internal_channels[channel.Key] = channel.Value;
                    channelOwners[channel.Key] = pipe;
                }
            }
            return result;
        }
        /// <summary>
        /// 创建连接关系
        /// </summary>
        /// <param name="linkDatas"></param>
        /// <returns></returns>
        protected bool CreateLink(ContainerLinkData[] linkDatas)
        {
            //数据有效性
            var valid = linkDatas != null && linkDatas.Length > 0;
            if(!valid)
            {
                return true;
            }
            var result = true;
            foreach(var l in linkDatas)
            {
                // All five text fields must be filled in; one empty field aborts the whole link
                // list.
                if(string.IsNullOrEmpty(l.Owner)||string.IsNullOrEmpty(l.LinkOwner)||string.IsNullOrEmpty(l.Channel)
                    ||string.IsNullOrEmpty(l.LinkChannel)||string.IsNullOrEmpty(l.LinkType))
                {
                    result = false;
                    Logger.ErrorLog("Config Error");
                    break;
                }
                ReactionOwner owner = null;
                ReactionOwner linkOwner = null;
                // Both ends must name existing children, otherwise linking stops with false.
                if(!owners.TryGetValue(l.Owner,out owner)|| !owners.TryGetValue(l.LinkOwner, out linkOwner))
                {
                    result = false;
                    break;
                }
                if(l.LinkType.Equals("Insert"))//器皿之间的连接只能是Insert
                {
                    // An Insert link must start from a container. The named channel on the other
                    // child gets a container link that points back to the container and its
                    // channel, and is then registered as one of the container's external channels.
                    if(owner is TransferContainer)
                    {
                        var channel = owner.GetChannelByName(l.Channel);
                        var linkchannel = linkOwner.GetChannelByName(l.LinkChannel);
                        if(channel==null||linkchannel == null)
                        {
                            Logger.ErrorLog("Config Error!");
                            result = false;
                            break;
                        }
                        // A channel that already has a link makes the configuration fail instead
                        // of being relinked.
                        if(linkchannel.Linkdata==null)
                        {
                            linkchannel.AddLink(new LinkData(LinkType.LinkContainer, (owner as TransferContainer), channel, l.IsClose));
                            (owner as TransferContainer).AddExternalChannel(linkchannel);
                            // This comes after AddLink on purpose: SetLinkHeight refuses a channel
                            // that has no link yet.
                            linkchannel.SetLinkHeight(l.LinkHeight);
                         
                            continue;
                        }
                        else
                        {
                            Logger.ErrorLog("Link Already Exist");
                            result = false;
                            break;
                        }
                    }
                    else
                    {
                        Logger.ErrorLog("Container Can Not Link");
                        result = false;
                        break;
                    }
                }
                else if(l.LinkType.Equals("Link"))//管路可以互相连接
                {
                    // A Link entry joins two pipe channels with mirrored channel links that share
                    // the same closed flag, so either end can find the other.
                    if((owner is TransferPipe)&&(linkOwner is TransferPipe))
                    {
                        var channel = owner.GetChannelByName(l.Channel);
                        var linkchannel = linkOwner.GetChannelByName(l.LinkChannel);
                        if(channel!=null&&linkchannel!=null)
                        {
                            if(channel.Linkdata==null&& linkchannel.Linkdata==null)
                            {
                                channel.AddLink(new LinkData(LinkType.LinkToChannel, linkchannel, l.IsClose));
                                linkchannel.AddLink(new LinkData(LinkType.LinkToChannel, channel, l.IsClose));  
                                continue;
                            }
                            else
                            {
                                Logger.ErrorLog("Link Already Exist");
                                // Unlike the other failures, this one returns at once instead of
                                // breaking out of the loop; the effect is the same false result.
                                return false;
                            }
                        }
                    }                       
                }
            }
            return result;
        }
        /// <summary>
        /// 获取子对象id
        /// </summary>
        /// <param name="childName"></param>
        /// <returns></returns>
        public string GetChildOwnerID(string childName)
        {
            // An empty name or an unknown child both give an empty string rather than null.
            if(string.IsNullOrEmpty(childName))
            {
                return string.Empty;
            }
            ReactionOwner o = null;
            if(owners.TryGetValue(childName,out o))
            {
                return o.OwnerID;
            }
            return string.Empty;
        }
        /// <summary>
        /// 通过通道名获取owner
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        internal ReactionOwner GetOwnerByChannel(string channelName)
        {
            // An unknown channel name is logged and gives null. Dictionary.TryGetValue throws on a
            // null key, so a name is expected.
            ReactionOwner t = null;
            channelOwners.TryGetValue(channelName,out t);
            if(t==null)
            {
                Logger.ErrorLog("Get Owner By Channel Failed!");
                return null;
            }
            return t;
        }       
        /// <summary>
        /// 更新引擎数据
        /// </summary>
        internal override void UpdateEngineData()
        {
            // Each phase is forwarded to all children in dictionary order. ContainerCheckProcessor
            // decides the order of the phases.
            foreach(var o in owners)
            {
                o.Value.UpdateEngineData();
            }
        }
        /// <summary>
        /// 传输检测
        /// </summary>
        internal override void TransferCheck()
        {
            foreach (var o in owners)
            {
                o.Value.TransferCheck();
            }
        }
        /// <summary>
        /// 传输
        /// </summary>
        internal override void TransferDrug()
        {
            foreach (var o in owners)
            {
                o.Value.TransferDrug();
            }
        }

        internal override void HeatCheck()
        {
            foreach (var o in owners)
            {
                o.Value.HeatCheck();
            }
        }
        internal override void TransferHeats()
        {
            foreach (var o in owners)
            {
                o.Value.TransferHeats();
            }
        }

      
        /// <summary>
        /// 后续处理
        /// </summary>
        internal override void ProcessPost()
        {
            foreach (var o in owners)
            {
                o.Value.ProcessPost();
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        internal override void OnDestroy()
        {
            // Merged channels are dropped first, then every child runs its own destroy logic, then
            // the child table is emptied.
            internal_channels.Clear();
            foreach (var o in owners)
            {
                o.Value.OnDestroy();
            }
            owners.Clear();
        }
        /// <summary>
        /// 获取子容器
        /// </summary>
        /// <returns></returns>
        public Dictionary<string,ReactionOwner> GetChildOwners()
        {
            // Returns the live dictionary, so changes made by the caller change the composite
            // itself.
            return owners;
        }
        /// <summary>
        /// 获取子容器
        /// </summary>
        /// <returns></returns>
        Dictionary<string, IReactionOwner> ICombineOwner.GetChildOwners()
        {
            // The interface version builds a new dictionary that holds the same child objects, so
            // the caller can change the collection without touching owners.
            if (owners == null || owners.Count <= 0)
            {
                return new Dictionary<string, IReactionOwner>(0);
            }
            var list = new Dictionary<string, IReactionOwner>(owners.Count);
            foreach (var owner in owners)
            {
                list[owner.Key] = owner.Value;
            }
            return list;
        }

        /// <summary>
        /// id
        /// </summary>
        public string OwnerID
        {
            get { return ownerID; }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return name; }
        }
    }
}
