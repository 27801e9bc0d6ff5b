/*
 * A singleton manager that keeps every created owner (containers, pipes and combined owners) in a
 * dictionary keyed by owner ID, and turns each public link, heat or channel request into deferred
 * work. Public methods check their arguments and resolve owners and channels at call time, then
 * enqueue a closure; they return true when the work is queued, not when it has run. OperateCheck
 * later moves the pending closures to a working queue and runs them within a 30 ms budget. The
 * internal per-step methods each walk every registered owner while holding the dictionary's
 * SyncRoot lock, which is the same lock that adding and removing owners take. Init must run first,
 * because CreateContainer reads the configuration it loads.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryContainer.Interface;
using RalvoRo.ChemistryEngine.Interface;


namespace RalvoRo.ChemistryContainer
{
    public class ChemistryContainerMgr
    {
        /// <summary>
        /// Registry of every live owner, keyed by ownerID; inserts, removals and the per-step walks
        /// all lock its SyncRoot.
        /// </summary>
        private readonly Dictionary<string, BaseOwner> containerOwners = new Dictionary<string, BaseOwner>();
        /// <summary>
        /// Producer-side queue, filled by EnOwnerActionQueue and emptied by OperateCheck, both
        /// under a lock on this queue.
        /// </summary>
        private readonly Queue<OwnerActionQueue> actions = new Queue<OwnerActionQueue>();
        /// <summary>
        /// Consumer-side queue used only inside OperateCheck; actions that do not fit in one 30 ms
        /// budget stay here for the next call.
        /// </summary>
        private readonly Queue<OwnerActionQueue> curActions = new Queue<OwnerActionQueue>();
        /// <summary>
        /// Reused by every OperateCheck call to measure its time budget.
        /// </summary>
        private readonly System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

        private static ChemistryContainerMgr _instance;

        /// <summary>
        /// Lazily created shared instance, with no locking around creation.
        /// </summary>
        public static ChemistryContainerMgr GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ChemistryContainerMgr();
            }

            return _instance;
        }

        /// <summary>
        /// Loads the configuration first, then registers ContainerCheckProcessor with the chemistry
        /// engine.
        /// </summary>
        public void Init(string configPath)
        {
            //初始化配置文件
            ChemistryContainerData.GetInstance().InitConfigData(configPath);
            
            //添加 计算化学反应对象
            ChemistryEngineMgr.Instance.AddComponent<ContainerCheckProcessor>();
        }

        #region 操作
        
        /// <summary>
        /// Locks the pending queue so callers can enqueue while OperateCheck is transferring items
        /// out of it.
        /// </summary>
        internal void EnOwnerActionQueue(OwnerActionQueue action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }
        
        /// <summary>
        /// Reads the registry directly, without taking its SyncRoot lock.
        /// </summary>
        public bool ContainsOwner(string ownerID)
        {
            return containerOwners.ContainsKey(ownerID);
        }

        /// <summary>
        /// 创建容器 用于固定容量试管等容器
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IReactionOwner CreateContainer(int type)
        {
            // Looks up the configured owner description for this type; if the configuration was
            // never loaded, Containerconfig is null and this call throws.
            OwnerData ownerData = ChemistryContainerData.GetInstance().Containerconfig.GetOwnerData(type);

            // Builds a TransferContainer or a TransferPipe according to the configured DataType;
            // any other type, or a setup that fails or leaves OwnerID empty, returns null and
            // registers nothing.
            if (ownerData.DataType == OwnerDataType.Container)
            {
                TransferContainer container = new TransferContainer();
                bool isContainer = container.SetContainerData(ownerData as ContainerData);
                if (isContainer && !string.IsNullOrEmpty(container.OwnerID))
                {
                    AddContainerOwner(container);
                    return container;
                }
            }
            else if(ownerData.DataType == OwnerDataType.Pipe)
            {
                TransferPipe pipe = new TransferPipe();
                bool isContainer = pipe.SetPipeData(ownerData as PipeData);
                if (isContainer && !string.IsNullOrEmpty(pipe.OwnerID))
                {
                    AddContainerOwner(pipe);
                    return pipe;
                }
            }


            return null;
        }
        
        /// <summary>
        /// 创建容器 用于Link物体 改变大小容量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IReactionOwner CreateTransferContainer(int ContainerType)
        {
            // Unlike CreateContainer, this builds the container from its type through OnCreate
            // instead of through a configuration lookup; it is registered only if creation
            // succeeds and yields a non-empty OwnerID.
            TransferContainer container = new TransferContainer();
            bool isContainer = container.OnCreate(ContainerType);
            if (isContainer && !string.IsNullOrEmpty(container.OwnerID))
            {
                AddContainerOwner(container);
                return container;
            }
            return null;
        }
        
        /// <summary>
        /// 创建管道 用于Link物体 改变大小容量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IReactionOwner CreateTransferPipe(int PipeType)
        {
            TransferPipe pipe = new TransferPipe();
            // Same pattern as CreateTransferContainer, but for a pipe.
            bool isContainer = pipe.OnCreate(PipeType);
            if (isContainer && !string.IsNullOrEmpty(pipe.OwnerID))
            {
                AddContainerOwner(pipe);
                return pipe;
            }
            return null;
        }

        /// <summary>
        /// 创建结合容器
        /// </summary>
        /// <param name="containerType"></param>
        /// <returns></returns>
        public ICombineOwner CreateCombineContainer(int containerType)
        {
            // A CombineOwner is registered under its own ID; GetReactionOwner later resolves
            // channel names to its inner owners.
            CombineOwner container = new CombineOwner();
            bool isContainer = container.SetContainerType(containerType);
            if (isContainer && !string.IsNullOrEmpty(container.OwnerID))
            {
                AddContainerOwner(container);
                return container;
            }
            return null;
        }
        
        /// <summary>
        /// Logs an error and returns null both for an empty ID and for an ID that is not
        /// registered, so callers only need a null check.
        /// </summary>
        private BaseOwner GetOwner(string ownerID)
        {
            if (string.IsNullOrEmpty(ownerID))
            {
                Logger.ErrorLog("ownerID is Null");
                return null;
            }
            BaseOwner owner;
            containerOwners.TryGetValue(ownerID, out owner);
            if (owner == null)
            {
                Logger.ErrorLog("containerOwners Without BaseOwner");
            }

            return owner;
        }

        /// <summary>
        /// 添加对应容器 子容器添加到主容器中
        /// </summary>
        /// <param name="owner"></param>
        private void AddContainerOwner(BaseOwner owner)
        {
            // Indexer assignment means a second owner with the same ID replaces the first, and
            // OnDestroy is not called on the one that was replaced.
            lock (((System.Collections.ICollection) containerOwners).SyncRoot)
            {
                containerOwners[owner.ownerID] = owner;
            }
        }

        private Channel GetChannel(string ownerID, string channelName)
        {
            // Resolves the channel directly on the registered owner, so for a CombineOwner it asks
            // the combined owner itself rather than the inner owner that GetReactionOwner would
            // pick.
            BaseOwner owner = GetOwner(ownerID);
            if (owner == null)
            {
                return null;
            }

            return owner.GetChannelByName(channelName);
        }

        private TransferContainer GetTransferContainerByID(string ownerID)
        {
            // Heat operations accept only a TransferContainer registered directly under this ID;
            // pipes and combined owners fail here with a logged error.
            BaseOwner owner = GetOwner(ownerID);
            if (owner == null)
            {
                return null;
            }

            if (owner is TransferContainer)
            {
                return owner as TransferContainer;
            }

            Logger.ErrorLog("Owner is not TransferContainer");
            return null;
        }

        private TransferContainer GetTransferContainerByChannelName(string ownerID, string channelName)
        {
            // Goes through GetReactionOwner, so an ID that belongs to a CombineOwner resolves to
            // the inner owner that owns the named channel before the type check.
            ReactionOwner container = GetReactionOwner(ownerID, channelName);
            if (container == null)
            {
                return null;
            }

            if (container is TransferContainer)
            {
                return container as TransferContainer;
            }

            Logger.ErrorLog("Owner is not TransferContainer");
            return null;
        }

        /// <summary>
        /// 根据 BaseOwner类型 获取ReactionOwner 
        /// </summary>
        /// <param name="ownerID"></param>
        /// <param name="channelName"></param>
        /// <returns></returns>
        internal ReactionOwner GetReactionOwner(string ownerID, string channelName)
        {
            //找到对应的容器
            BaseOwner owner = GetOwner(ownerID);
            if (owner == null)
            {
                Logger.ErrorLog("Find Container Failed!");
                return null;
            }

            // A CombineOwner hands back the inner owner for the channel name; any other owner is
            // cast with as, which gives null if it is not a ReactionOwner.
            if (owner is CombineOwner)
            {
                return (owner as CombineOwner).GetOwnerByChannel(channelName);
            }
            return owner as ReactionOwner;
        }

        /// <summary>
        /// 根据 ownerID and channelName 返回对应的合成容器
        /// </summary>
        /// <param name="ownerID"></param>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public IReactionOwner GetIReactionOwner(string ownerID, string channelName)
        {
            return GetReactionOwner(ownerID, channelName);
        }

        /// <summary>
        /// 移除对应的容器
        /// </summary>
        /// <param name="ownerID"></param>
        /// <returns></returns>
        public bool RemoveOwner(string ownerID)
        {
            // GetOwner logs an error itself when the ID is unknown, so a failed removal returns
            // false after that log.
            BaseOwner owner = GetOwner(ownerID);

            if (owner != null)
            {
                Logger.InfoLog("Remove {0}, id: {1}", owner.name, owner.ownerID);
                // OnDestroy runs inside the same lock as the removal, so a per-step walk can
                // neither see the owner half-destroyed nor still find it in the registry
                // afterwards.
                lock (((System.Collections.ICollection) containerOwners).SyncRoot)
                {
                    owner.OnDestroy();
                    containerOwners.Remove(ownerID);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 连接管口
        /// </summary>
        /// <param name="ownerID1"></param>
        /// <param name="channel1Name"></param>
        /// <param name="ownerID2"></param>
        /// <param name="channel2Name"></param>
        /// <returns></returns>
        public bool CreateLink(string ownerID1, string channel1Name, string ownerID2, string channel2Name, bool isClosed)
        {
            #region 数据检验

            // Both endpoints must pass the ID and channel-name check before any lookup happens.
            if (!DataHelper.CheckChannel(ownerID1, channel1Name) || !DataHelper.CheckChannel(ownerID2, channel2Name))
            {
                return false;
            }

            #endregion //数据检验
            // Channels are resolved now and captured by the closure, so the queued work acts on
            // these channel objects even if the registry changes before it runs.
            Channel channel1 = GetChannel(ownerID1, channel1Name);
            Channel channel2 = GetChannel(ownerID2, channel2Name);
            if (channel1 == null || channel2 == null)
            {
                return false;
            }
            // The link is made later; the closure checks again that both channels are still
            // unlinked, because other queued work may link them first, and otherwise does nothing.
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                //检查连接是否还存在
                if (DataHelper.CheckChannelNoLink(channel1) && DataHelper.CheckChannelNoLink(channel2))
                {
                    // Each side receives a LinkToChannel entry pointing at the other channel, so
                    // the link can be followed from either end.
                    channel1.AddLink(new LinkData(LinkType.LinkToChannel, channel2, isClosed) );
                    channel2.AddLink(new LinkData(LinkType.LinkToChannel, channel1, isClosed));
                }
            }, channel1.Owner.OwnerPara, channel2.Owner.OwnerPara));

            return true;
        }

        /// <summary>
        /// 分离容器
        /// </summary>
        /// <param name="ownerID1"></param>
        /// <param name="channel1Name"></param>
        /// <param name="ownerID2"></param>
        /// <param name="channel2Name"></param>
        /// <returns></returns>
        public bool RemoveLink(string ownerID1, string channel1Name, string ownerID2, string channel2Name)
        {
            #region 数据检验

            if (!DataHelper.CheckChannel(ownerID1, channel1Name) || !DataHelper.CheckChannel(ownerID2, channel2Name))
            {
                return false;
            }

            #endregion //数据检验

            Channel channel1 = GetChannel(ownerID1, channel1Name);
            Channel channel2 = GetChannel(ownerID2, channel2Name);
            if (channel1 == null || channel2 == null)
            {
                return false;
            }

            // Removal is queued only if, at call time, each channel's link already points at the
            // other.
            if (!DataHelper.CheckChannelLink(channel1, channel2) || !DataHelper.CheckChannelLink(channel2, channel1))
            {
                return false;
            }
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                channel1.RemoveLink();
            }, channel1.Owner.OwnerPara, channel2.Owner.OwnerPara)); 

            return true;
        }


        /// <summary>
        /// 插入通道
        /// </summary>
        /// <param name="ownerID"></param>
        /// <param name="channelName"></param>
        /// <param name="linkOwnerID"></param>
        /// <param name="linkChannelName"></param>
        /// <param name="height"></param>
        /// <param name="isClosed"></param>
        /// <returns></returns>
        public bool InsertChannel(string ownerID, string channelName, string linkOwnerID, string linkChannelName,
            double height, bool isClosed)
        {
            #region 数据检验

            // The height has to pass CheckAmount with its flag set to true, and both channels have
            // to pass CheckChannel.
            if (!DataHelper.CheckAmount(height, true) ||
                !DataHelper.CheckChannel(ownerID, channelName) || !DataHelper.CheckChannel(linkOwnerID, linkChannelName))
            {
                return false;
            }

            #endregion //数据检验

            // The first endpoint must resolve to a TransferContainer, which receives the inserted
            // channel; the second may be any ReactionOwner.
            TransferContainer transferContainer = GetTransferContainerByChannelName(ownerID, channelName);
            ReactionOwner externalContainer = GetReactionOwner(linkOwnerID, linkChannelName);
            if (transferContainer == null || externalContainer == null)
            {
                Logger.ErrorLog("Container Can Not Link");
                return false;
            }
            // The container's channel is looked up on the resolved TransferContainer, and the
            // linked channel on the resolved external owner.
            Channel containerChannel = transferContainer.GetChannelByName(channelName);
            Channel channel = externalContainer.GetChannelByName(linkChannelName);
            if (containerChannel == null || channel == null)
            {
                return false;
            }

            // If the external channel is still free when the closure runs, it gets a LinkContainer
            // link to the container and its channel and is given the insertion height; the
            // container then records it as an external channel. Only the external channel receives
            // a link entry here.
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                //检查连接是否还存在
                if (DataHelper.CheckChannelNoLink(channel))
                {
                    channel.AddLink(new LinkData(LinkType.LinkContainer, transferContainer, containerChannel,
                        isClosed));
                    channel.SetLinkHeight(height);
                    transferContainer.AddExternalChannel(channel);
                }
            }, externalContainer.OwnerPara, transferContainer.OwnerPara)); 
            return true;
        }

        /// <summary>
        /// 销毁通道
        /// </summary>
        /// <param name="ownerID"></param>
        /// <param name="channelName"></param>
        /// <param name="linkOwnerID"></param>
        /// <param name="linkChannelName"></param>
        /// <returns></returns>
        public bool RemoveChannel(string ownerID, string channelName, string linkOwnerID,
            string linkChannelName)
        {
            #region 数据检验

            if (!DataHelper.CheckChannel(ownerID, channelName) || !DataHelper.CheckChannel(linkOwnerID, linkChannelName))
            {
                return false;
            }

            #endregion //数据检验

            // Resolves the endpoints in the same way as InsertChannel.
            TransferContainer transferContainer = GetTransferContainerByChannelName(ownerID, channelName);
            ReactionOwner externalContainer = GetReactionOwner(linkOwnerID, linkChannelName);
            if (transferContainer == null || externalContainer == null)
            {
                return false;
            }
            Channel containerChannel = transferContainer.GetChannelByName(channelName);
            Channel channel = externalContainer.GetChannelByName(linkChannelName);
            if (containerChannel == null || channel == null)
            {
                return false;
            }
            
            // The unlink happens only if, when the closure runs, the external channel is still
            // linked to this container channel; otherwise the queued action does nothing.
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                //检查连接是否还存在
                if (DataHelper.CheckChannelLink(channel, containerChannel))
                {
                    channel.RemoveLink();
                }
            }, externalContainer.OwnerPara, transferContainer.OwnerPara)); 
            
            return true;
        }

        /// <summary>
        /// 插入通道打开 设置新的容量
        /// </summary>
        /// <param name="isClosed"></param> 
        public bool SetInsertChannelClosed(string ownerID, string channelName, bool isClosed)
        {
            #region 数据检验

            if (!DataHelper.CheckChannel(ownerID, channelName))
            {
                return false;
            }
            #endregion //数据检验

            // Only one owner is involved, so the second OwnerPara given to OwnerActionQueue is
            // null.
            Channel channel = GetChannel(ownerID, channelName);
            if (channel == null)
            {
                return false;
            }
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                channel.SetLinkDataClosed(isClosed);
            }, channel.Owner.OwnerPara, null));

            return true;
        }

        /// <summary>
        /// 管口连接通道 改变通道打开的设置
        /// </summary>
        /// <param name="ownerIO1"></param>
        /// <param name="channel1Name"></param>
        /// <param name="ownerIO2"></param>
        /// <param name="channel2Name"></param>
        /// <param name="isClosed"></param>
        public bool SetLinkChannelClosed(string ownerID1, string channel1Name, string ownerID2,
            string channel2Name, bool isClosed)
        {
            #region 数据检验

            if (!DataHelper.CheckChannel(ownerID1, channel1Name) || !DataHelper.CheckChannel(ownerID2, channel2Name))
            {
                return false;
            }

            #endregion //数据检验

            Channel channel1 = GetChannel(ownerID1, channel1Name);
            Channel channel2 = GetChannel(ownerID2, channel2Name);
            if (channel1 == null || channel2 == null)
            {
                return false;
            }
            // Both ends get the same closed flag, so the two sides of a channel-to-channel link
            // stay consistent.
            EnOwnerActionQueue(new OwnerActionQueue(()=>  {
                channel1.SetLinkDataClosed(isClosed);
                channel2.SetLinkDataClosed(isClosed);
            }, channel1.Owner.OwnerPara, channel2.Owner.OwnerPara));

            return true;
        }

        /// <summary>
        /// 设置通道 高度
        /// </summary>
        /// <param name="ownerID"></param>
        /// <param name="channelName"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public bool SetChannelLinkHeight(string ownerID, string channelName, double height)
        {
            #region 数据检验

            // The height is checked in the same way as in InsertChannel before the update is
            // queued.
            if (!DataHelper.CheckAmount(height, true) || !DataHelper.CheckChannel(ownerID, channelName))
            {
                return false;
            }

            #endregion //数据检验

            Channel channel = GetChannel(ownerID, channelName);
            if (channel == null)
            {
                return false;
            }
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                channel.SetLinkHeight(height);
            }, channel.Owner.OwnerPara, null));

            return true;
        }

        /// <summary>
        /// 设置热量传递速度
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public bool SetTransferHeatSpeed(double speed)
        {
            // Unlike the other operations, this is not queued: the shared speed changes at once
            // and affects every owner.
            if (!DataHelper.CheckAmount(speed, false))
            {
                return false;
            }

            ChemistryContainerData.GetInstance().TransferHeatSpeed = speed;

            Logger.InfoLog("Set Transfer Heat Speed {0}", speed.ToString());
            return true;
        }
        
        /// <summary>
        /// 更新热源
        /// </summary>
        /// <param name="ownerID"></param>
        /// <param name="temperature"></param>
        /// <param name="releaseHeat"></param>
        /// <returns></returns>
        public bool UpdateHeatSource(string ownerID, double temperature, double releaseHeat)
        {
            // Only releaseHeat is range-checked; the temperature is passed through unchecked.
            if (!DataHelper.CheckOwnerID(ownerID) || !DataHelper.CheckAmount(releaseHeat, false))
            {
                return false;
            }

            TransferContainer owner = GetTransferContainerByID(ownerID);
            if (owner == null)
            {
                return false;
            }
            
            // The heat-source update is applied on the next OperateCheck and only if the queued
            // action is still active at that point.
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                owner.UpdateHeatSource(temperature, releaseHeat);
            }, owner.OwnerPara, null));
            
            return true;
        }

        /// <summary>
        /// 移除热源
        /// </summary>
        /// <param name="ownerID"></param>
        /// <returns></returns>
        public bool RemoveHeatSource(string ownerID)
        {
            if (!DataHelper.CheckOwnerID(ownerID))
            {
                return false;
            }

            TransferContainer owner = GetTransferContainerByID(ownerID);
            if (owner == null)
            {
                return false;
            }
            
            // Removal of the heat source is deferred in the same way as UpdateHeatSource.
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                owner.RemoveHeatSource();
            }, owner.OwnerPara, null));
            
            return true;
        }

        /// <summary>
        /// 连接 容器传热
        /// </summary>
        /// <param name="ownerID1"></param>
        /// <param name="ownerID2"></param>
        public bool LinkHeatContainer(string ownerID1, string ownerID2)
        {
            if (!DataHelper.CheckOwnerID(ownerID1) || !DataHelper.CheckOwnerID(ownerID2))
            {
                return false;
            }

            TransferContainer owner1 = GetTransferContainerByID(ownerID1);
            TransferContainer owner2 = GetTransferContainerByID(ownerID2);
            if (owner1 == null || owner2 == null)
            {
                return false;
            }
            
            // Heat links are registered on both containers so that each lists the other.
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                owner1.LinkHeatContainer(owner2);
                owner2.LinkHeatContainer(owner1);
            }, owner1.OwnerPara, owner2.OwnerPara));

            return true;
        }

        /// <summary>
        /// 移除 容器传热
        /// </summary>
        /// <param name="ownerID1"></param>
        /// <param name="ownerID2"></param>
        public bool RemoveLinkHeatContainer(string ownerID1, string ownerID2)
        {
            if (!DataHelper.CheckOwnerID(ownerID1) || !DataHelper.CheckOwnerID(ownerID2))
            {
                return false;
            }

            // Both IDs must belong to TransferContainers directly, as in LinkHeatContainer.
            TransferContainer owner1 = GetTransferContainerByID(ownerID1);
            TransferContainer owner2 = GetTransferContainerByID(ownerID2);
            if (owner1 == null || owner2 == null)
            {
                return false;
            }
            
            EnOwnerActionQueue(new OwnerActionQueue(()=>{
                owner1.RemoveHeatContainer(owner2);
            }, owner1.OwnerPara, owner2.OwnerPara));
            
            return true;
        }
        
        
        #endregion //操作 
        
        #region 方法族
        
        /// <summary>
        /// Refreshes every owner's engine data while holding the registry lock.
        /// </summary>
        internal void UpdateOwnersEngineData()
        {
            lock (((System.Collections.ICollection) containerOwners).SyncRoot)
            {
                foreach (var owner in containerOwners.Values)
                {
                    owner.UpdateEngineData();
                }
            }
        }

        /// <summary>
        /// Runs, for each owner in turn, the transfer check and then the heat check; holding the
        /// lock keeps owners from being added or removed during the walk.
        /// </summary>
        internal void ContainerCheck()
        {
            lock (((System.Collections.ICollection) containerOwners).SyncRoot)
            {
                foreach (var owner in containerOwners.Values)
                {
                    //反应检测
                    owner.TransferCheck();
                    owner.HeatCheck();
                }
            }
        }

        /// <summary>
        /// The transfer pass: each owner moves its substances and then its heat.
        /// </summary>
        internal void ContaineTransfer()
        {
            lock (((System.Collections.ICollection) containerOwners).SyncRoot)
            {
                //反应传递
                foreach (var owner in containerOwners.Values)
                {
                    owner.TransferDrug();
                    owner.TransferHeats();
                }
            }
        }

        /// <summary>
        /// Runs each owner's post-processing step under the same registry lock as the other passes.
        /// </summary>
        internal void ProcessorPost()
        {
            lock (((System.Collections.ICollection) containerOwners).SyncRoot)
            {
                foreach (var owner in containerOwners.Values)
                {
                    owner.ProcessPost();
                }
            }
        }

        /// <summary>
        /// First moves every pending action to curActions while holding the lock only briefly, so
        /// other threads are not blocked while the actions run.
        /// </summary>
        internal void OperateCheck()
        {
            //每次最多执行30毫秒
            lock (actions)
            {
                while (0 < actions.Count)
                {
                    curActions.Enqueue(actions.Dequeue());
                }
            }

            stopWatch.Reset();
            stopWatch.Start();
            // The elapsed time is checked before each action, so a single slow action can run past
            // 30 ms. For example, with 50 actions queued and 20 run by the time 30 ms have passed,
            // the other 30 stay in curActions and run before any action that arrives later.
            while (stopWatch.ElapsedMilliseconds <= 30)
            {
                if (0 >= curActions.Count)
                {
                    break;
                }

                try
                {
                    // Dequeueing inside the try means an action that throws is logged and dropped,
                    // and the loop goes on with the next one.
                    OwnerActionQueue tmp = curActions.Dequeue();
                    if (tmp == null)
                    {
                        continue;
                    }
                    // Inactive entries are dequeued and discarded without running, so they are
                    // never retried.
                    if (tmp.IsActive)
                    {
                        tmp.action?.Invoke();
                    }
                }
                catch (System.Exception e)
                {
                    Logger.ErrorLog("Error! Message:{0},StackTrace:{1}", e.Message, e.StackTrace);
                }
            }
        }

        #endregion //方法族


    }
}
