/*
 * Exposes chemistry-lab operations that span containers to Lua. Configuration, heat sources, heat
 * links and channel links or insertions go through an IVLabChemistryContainerMgr. Reaction
 * control, container connections, timestep and per-artifact current or fire state go through an
 * IChemistryEngineAction. Both services are looked up once, in the constructor, and each
 * Lua-facing method forwards its arguments to one of them unchanged. The only state held here is
 * an optional TestLogger, which SetLog creates or discards and SwitchLog configures.
 */
using System;
using Autofac;
using LanteVia;

namespace AgentSystemExtension
{
    public class AgentComponent_VLabChemistryContainerMgr : AgentSystem.AgentComponentBase
    {

        /// <summary>
        /// Null unless IVLabChemistryContainerMgr was registered when this component was
        /// constructed. Every method using it calls it directly, so the registration must exist
        /// before the component is created.
        /// </summary>
        private readonly IVLabChemistryContainerMgr chemistryContainerMgr = null;

        /// <summary>
        /// Follows the same registration rule as chemistryContainerMgr, for the engine used by
        /// reaction control, connections, timestep and artifact state.
        /// </summary>
        private readonly IChemistryEngineAction chemistryEngine = null;

        /// <summary>
        /// Set only by SetLog(true) and cleared by SetLog(false); while it is null, SwitchLog has
        /// nothing to act on.
        /// </summary>
        private TestLogger log = null;
        
        public AgentComponent_VLabChemistryContainerMgr() : base()
        {
            // IsRegistered guards each Resolve, so a missing registration leaves the field null
            // instead of making Autofac throw during construction. The problem then shows up on
            // the first call that needs that service.
            if (DependencyInjection.Container.IsRegistered<IVLabChemistryContainerMgr>())
            {
                chemistryContainerMgr = DependencyInjection.Container.Resolve<IVLabChemistryContainerMgr>();
            }
            if (DependencyInjection.Container.IsRegistered<IChemistryEngineAction>())
            {
                chemistryEngine = DependencyInjection.Container.Resolve<IChemistryEngineAction>();
            }
        }

        /// <summary>
        /// 初始化配置文件路径
        /// </summary>
        /// <param name="path"></param>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void InitConfigPath(string path)
        {
            chemistryContainerMgr.InitConfigPath(path);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void SetLog(bool needLog)
        {
            // If a logger already exists, enabling keeps that instance, so repeated SetLog(true)
            // calls do not replace it.
            if (needLog == true)
            {
                if (log == null)
                {
                    log = new TestLogger();
                }
            }
            else
            {
                // Turning logging off calls DeleteLog on an existing logger, which stops its flush
                // thread, so the next SetLog(true) creates a new one. If logging was never
                // enabled, this does nothing.
                if (log != null)
                {
                    log.DeleteLog();
                    log = null;
                }
            }
        }

        /// <summary>
        /// 设定是否输出log
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void SwitchLog(bool logError, bool logInfo, bool logTrans, bool logTransfer, bool logNotify)
        {
            // Does nothing until SetLog(true) has created a logger. The flags go to the current
            // instance only, so a logger created after SetLog(false) then SetLog(true) does not
            // get them and SwitchLog must be called again.
            if (log != null)
                log.SwitchLog(logError, logInfo, logTrans, logTransfer, logNotify);
        }

        /// <summary>
        /// 设置传热速度
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void SetTransferHeatSpeed(double speed)
        {
            chemistryContainerMgr.SetTransferHeatSpeed(speed);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        [Obsolete]
        public bool AddHeatSource(string ownerID, double temperature)
        {
            // Obsolete form that supplies a fixed releaseHeat of 300 and calls the manager's
            // UpdateHeatSource. Adding and updating a heat source therefore use the same manager
            // method.
            return chemistryContainerMgr.UpdateHeatSource(ownerID, temperature, 300);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool AddHeatSource(string ownerID, double temperature, double releaseHeat)
        {
            // Makes the same manager call as UpdateHeatSource(ownerID, temperature, releaseHeat),
            // so the two names behave identically.
            return chemistryContainerMgr.UpdateHeatSource(ownerID, temperature, releaseHeat);
        }


        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool CreateLink(string ownerID1, string channel1Name, string ownerID2, string channel2Name, bool isClosed)
        {
            // Joins channel1Name on ownerID1 to channel2Name on ownerID2, with isClosed setting
            // its initial closed state. RemoveLink and SetLinkChannelClosed take the same four
            // values.
            return chemistryContainerMgr.CreateLink(ownerID1, channel1Name, ownerID2, channel2Name, isClosed);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool InsertChannel(string containerID, string containerChannelName, string ownerID, string channelName, double height, bool isClosed)
        {
            // Takes a container channel and an owner channel together with a height and closed
            // state. SetInsertChannelClosed takes ownerID and channelName, and RemoveChannel takes
            // the same four names.
            return chemistryContainerMgr.InsertChannel(containerID, containerChannelName, ownerID, channelName, height, isClosed);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool LinkHeatContainer(string ownerID1, string ownerID2)
        {
            // Heat links are separate from channel links: they name only two owner IDs, and
            // RemoveLinkHeatContainer takes the same pair.
            return chemistryContainerMgr.LinkHeatContainer(ownerID1, ownerID2);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool RemoveChannel(string containerID, string containerChannelName, string ownerID, string channelName)
        {
            return chemistryContainerMgr.RemoveChannel(containerID, containerChannelName, ownerID, channelName);
        }
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool RemoveHeatSource(string ownerID)
        {
            return chemistryContainerMgr.RemoveHeatSource(ownerID);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool RemoveLink(string ownerID1, string channel1Name, string ownerID2, string channel2Name)
        {
            return chemistryContainerMgr.RemoveLink(ownerID1, channel1Name, ownerID2, channel2Name);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool RemoveLinkHeatContainer(string ownerID1, string ownerID2)
        {
            return chemistryContainerMgr.RemoveLinkHeatContainer(ownerID1, ownerID2);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool SetChannelLinkHeight(string ownerID, string channelName, double height)
        {
            return chemistryContainerMgr.SetChannelLinkHeight(ownerID, channelName, height);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool SetInsertChannelClosed(string ownerID, string channelName, bool isClosed)
        {
            return chemistryContainerMgr.SetInsertChannelClosed(ownerID, channelName, isClosed);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool SetLinkChannelClosed(string ownerID1, string channel1Name, string ownerID2, string channel2Name, bool isClosed)
        {
            return chemistryContainerMgr.SetLinkChannelClosed(ownerID1, channel1Name, ownerID2, channel2Name, isClosed);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        [Obsolete("UpdateHeatSource need releaseHeat")]
        public bool UpdateHeatSource(string ownerID, double temperature)
        {
            // Obsolete overload that supplies the same fixed releaseHeat of 300 as the
            // two-argument AddHeatSource.
            return chemistryContainerMgr.UpdateHeatSource(ownerID, temperature, 300);
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool UpdateHeatSource(string ownerID, double temperature, double releaseHeat)
        {
            return chemistryContainerMgr.UpdateHeatSource(ownerID, temperature, releaseHeat);
        }

        /// <summary>
        /// 开始反应
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void StartReaction()
        {
            // StartReaction and StopReaction go to the engine, not the container manager, so they
            // depend on chemistryEngine having been resolved.
            chemistryEngine.StartReaction();
        }

        /// <summary>
        /// 停止反应
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void StopReaction()
        {
            chemistryEngine.StopReaction();
        }

        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        /// <summary>
        /// 加速倍率
        /// </summary>
        public void SetSpeedRate(double speedRate)
        {
            // Passes speedRate to the engine. The per-container SpeedRate property of
            // AgentComponent_VLabChemistryContainer is set through a different call, on a
            // container action.
            chemistryEngine.SetSpeedRate(speedRate);
        }

        /// <summary>
        /// Replicated property with no local storage: get and set read and write the engine's
        /// ReactionTimestep directly.
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInProperty(isreplicate = true)]
        public double ReactionTimestep
        {
            get
            {
                return chemistryEngine.ReactionTimestep;
            }
            set
            {
                chemistryEngine.ReactionTimestep = value;
            }
        }

        /// <summary>
        /// 创建两个实验容器之间的联通
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool ConnectContainer(string containerA, string containerB)
        {
            // Connects two containers by ID through the engine, apart from the channel-based
            // CreateLink on the manager. DisconnectContainer takes the same pair.
            return chemistryEngine.ConnectContainer(containerA, containerB);
        }

        /// <summary>
        /// 断开两个实验容器之间的联通
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public bool DisconnectContainer(string containerA, string containerB)
        {
            return chemistryEngine.DisconnectContainer(containerA, containerB);
        }


        /// <summary>
        /// 设置组件电流
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void SetArtifactElectricCurrent(string ArtID, double electricCurrent)
        {
            // Sets the current for the artifact with ID ArtID through the engine and returns
            // nothing to Lua.
            chemistryEngine.SetArtifactElectricCurrent(ArtID, electricCurrent);
        }

        /// <summary>
        /// 设置组件是否起火
        /// </summary>
        [AgentAttributeInCSharp.AgentAttriInFunction(LuaAccess = AgentAttributeInCSharp.LUAACCESSTYPE.Allow, FuncNetPro = AgentAttributeInCSharp.FUNCNETPRO.no)]
        public void SetArtifactIsFire(string ArtID, bool isFire)
        {
            // Forwards isFire for the artifact with ID ArtID to the engine. Like
            // SetArtifactElectricCurrent, it reports nothing back to Lua.
            chemistryEngine.SetArtifactIsFire(ArtID, isFire);
        }

    }
}
