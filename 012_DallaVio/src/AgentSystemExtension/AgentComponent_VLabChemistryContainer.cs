/*
 * Exposes one chemistry-lab container to Lua by wrapping an IVLabChemistryContainer action that
 * the component fetches from its owning agent on first use. Each Lua-facing method forwards its
 * arguments to that action. Where the action expects C# collections, LuaTable arguments are first
 * converted through Helper. Query results come back either by filling a LuaTable the caller passed
 * in or as a JSON string. The three Register*Notify methods wrap Lua callbacks in event handlers
 * and hand them to the action inside filter objects, so later container events reach Lua.
 */
using NLua;
using ASETool;
using System;
using LitJson;
using System.Collections.Generic;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Events;
using AgentSystem;
using AgentAttributeInCSharp;
using DallaVio;

namespace AgentSystemExtension
{
    public class AgentComponent_VLabChemistryContainer : AgentComponentBase
    {
        /// <summary>
        /// Gets the action lazily from the agent through GetAction and caches it in _action. A null
        /// result is not cached, so each access tries the lookup again. Every wrapper below uses
        /// the returned value directly, so a call made while it is still null throws a
        /// NullReferenceException.
        /// </summary>
        private IVLabChemistryContainer action
        {
            get
            {
                if(_action == null)
                {
                    _action = this.GetAction<IVLabChemistryContainer>();
                }

                return _action;
            }
        }

        /// <summary>
        /// Backing field for action; it stays null until a GetAction lookup returns a value.
        /// </summary>
        private IVLabChemistryContainer _action = null;

        /// <summary>
        /// Adds amount of the drug with ID drugId to the named channel, with phyType as an integer
        /// physical-type code. The bool is the action's own result, passed through.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool AddDrug(string channelName, int drugId, double amount, int phyType)
        {
            return action.AddDrug(channelName, drugId, amount, phyType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool Bind(ulong entityID)
        {
            return action.Bind(entityID);
        }

        /// <summary>
        /// The obsolete two-argument CreateContainer overload at the end of the class also ends up
        /// in this same action call.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public string CreateContainer(int type)
        {
            return action.CreateContainer(type);
        }

        /// <summary>
        /// 销毁化学实验容器.
        /// </summary>
        /// <returns><c>true</c>, if container was destroyed, <c>false</c> otherwise.</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool DestroyContainer()
        {
            return action.DestroyContainer();
        }

        /// <summary>
        /// 获取整个实验容器体积
        /// </summary>
        /// <returns>体积，必须大于0，否则说明该容器初始化不当</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public double GetContainerVolume()
        {
            return action.GetContainerVolume();
        }

        /// <summary>
        /// 使用空气填满该容器
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool FullWithAir()
        {
            return action.FullWithAir();
        }

        /// <summary>
        /// 反容器中移除药品
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool TakeDrug(string channelName, string artID, double amount)
        {
            return action.TakeDrug(channelName, artID, amount);
        }

        /// <summary>
        /// 转移试剂
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
        {
            // The target is given as an owner ID string plus that owner's channel name, not as a
            // component reference. The artifact is chosen by artID.
            return action.TransDrug(channelName, toOwnerID, toOwnerChannelName, artID, amount);
        }

        /// <summary>
        /// 转移指定物态的试剂
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public void TransPhyTypeDrug(string channelName, string toOwnerID, string toOwnerChannelName, double amount, int physicalType)
        {
            // Unlike TransDrug, this chooses what to move by physical type instead of artifact ID.
            // It returns nothing, so a Lua caller gets no success result.
            action.TransPhyTypeDrug(channelName, toOwnerID, toOwnerChannelName, amount, physicalType);
        }

        /// <summary>
        /// 开关通道
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool SwitchChannel(string channelName, bool isClose)
        {
            // isClose is passed as is: true asks the action to close the channel, false to open
            // it.
            return action.SwitchChannel(channelName, isClose);
        }

        /// <summary>
        /// 设置通道角度
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool SetChannelAngle(string channelName, double angle)
        {
            return action.SetChannelAngle(channelName, angle);
        }

        /// <summary>
        /// 设置通道液流速率
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool SetChannelRate(string channelName, double rate)
        {
            return action.SetChannelRate(channelName, rate);
        }

        /// <summary>
        /// 获取通道液压强度
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public double GetChannelPressure(string channelName)
        {
            return action.GetChannelPressure(channelName);
        }

        /// <summary>
        /// 设置容器的偏转角度
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool SetContainerRotation(double angle)
        {
            // The Lua-facing name says rotation, but the call goes to the action's
            // SetContainerAngle with the angle unchanged.
            return action.SetContainerAngle(angle);
        }

        /// <summary>
        /// 设置通道的流体物体类型.
        /// </summary>
        /// <returns><c>true</c>, if container channel physical types was set, <c>false</c> otherwise.</returns>
        /// <param name="channelName">Channel name.</param>
        /// <param name="physicalTypes">Physical types.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool SetChannelPhysicalTypes(string channelName, LuaTable physicalTypes)
        {
            // Helper.LuaTableToPhyType converts the whole Lua table of type codes before
            // forwarding, so the action gets the full set in one call. AddChannelPhysicalType and
            // RemoveChannelPhysicalType change one code at a time.
            return action.SetChannelPhysicalTypes(channelName, Helper.LuaTableToPhyType(physicalTypes));
        }

        /// <summary>
        /// 增加通道的流体物体类型
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        private bool AddChannelPhysicalType(string channelName, int physicalType)
        {
            return action.AddChannelPhysicalType(channelName, physicalType);
        }
        
        /// <summary>
        /// 移除通道的流体物体类型
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        private bool RemoveChannelPhysicalType(string channelName, int physicalType)
        {
            return action.RemoveChannelPhysicalType(channelName, physicalType);
        }

        /// <summary>
        /// 设置容器属性.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void SetContainerPropertys(LuaTable luaTable)
        {
            // Helper.Convert turns the Lua table into the collection the action takes before the
            // call.
            action.SetContainerPropertys(Helper.Convert(luaTable));
        }

        
        /// <summary>
        /// Uses the same Helper.Convert step as SetContainerPropertys; the only difference is that
        /// the result goes to the action's AddContainerPropertys.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void AddContainerPropertys(LuaTable luaTable)
        {
            action.AddContainerPropertys(Helper.Convert(luaTable));
        }

        /// <summary>
        ///更新容器相连接的属性.
        /// </summary>
        /// <param name="containerID">容器ID.</param>
        /// <param name="propertys">属性集合.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void UpdateLinkContainerPropertys(string containerID, LuaTable propertys)
        {
            // propertys goes through the same Helper.Convert as the container property setters.
            // RemoveLinkContainerPropertys below takes only the containerID.
            action.UpdateLinkContainerPropertys(containerID, Helper.Convert(propertys));
        }

        /// <summary>
        /// 移除容器相连接的属性
        /// </summary>
        /// <param name="containerID">容器ID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]

        public void RemoveLinkContainerPropertys(string containerID)
        {
            action.RemoveLinkContainerPropertys(containerID);
        }

        /// <summary>
        /// 设置是否检查是否超压
        /// </summary>
        /// <param name="isMaxPressure">是否检查</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void SetMaxPressure(bool isMaxPressure)
        {
            action.SetMaxPressure(isMaxPressure);
        }

        /// <summary>
        /// Forwards isStir to the action and returns nothing to Lua.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void SwitchStirState(bool isStir)
        {
            action.SwitchStirState(isStir);
        }

        /// <summary>
        /// 获取特定组件的体积.
        /// </summary>
        /// <returns>The artifact volume.</returns>
        /// <param name="matName">Mat name.</param>
        /// <param name="phyType">Phy type.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public double GetArtifactVolume(string matName, int phyType)
        {
            // This overload narrows the query by matName as well as phyType; the overload below
            // takes phyType only.
            return action.GetArtifactVolume(matName, phyType);
        }

        /// <summary>
        /// Gets the artifact volume.
        /// </summary>
        /// <returns>The artifact volume.</returns>
        /// <param name="phyType">Phy type.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public double GetArtifactVolume(int phyType)
        {
            return action.GetArtifactVolume(phyType);
        }

        /// <summary>
        /// Mass counterparts of the two GetArtifactVolume overloads, taking the same arguments.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public double GetArtifactMass(string matName, int phyType)
        {
            return action.GetArtifactMass(matName, phyType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public double GetArtifactMass(int phyType)
        {
            return action.GetArtifactMass(phyType);
        }

        /// <summary>
        /// 获取属性值.
        /// </summary>
        /// <returns>The artifacts info.</returns>
        /// <param name="datas">返回值LuaTable.</param>
        /// <param name="propNames">属性名.</param>
        /// <param name="parameters">查询参数.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public bool GetArtifactsPropertys(LuaTable datas, LuaTable propNames, LuaTable parameters)
        {
            // propNames and parameters are converted by Helper before the query. The action
            // returns a list of dictionaries mapping property names to values.
            List<Dictionary<string, object>> list = action.GetArtifactsPropertys(Helper.LuaTableToString(propNames), Helper.LuaTableToParaData(parameters));

            // The data is written into the caller's datas table, not returned. What Lua receives
            // as the result is only the bool from Helper.ArtsPropertysToLuaTable.
            return Helper.ArtsPropertysToLuaTable(datas, list);
        }

        /// <summary>
        /// 实验容器是否存在该物质.
        /// </summary>
        /// <returns><c>true</c>, if artifact exit was artifacted, <c>false</c> otherwise.</returns>
        /// <param name="artID">Art ID.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public bool ContainsComponent(string artID)
        {
            return action.ContainsComponent(artID);
        }

        /// <summary>
        /// Replicated property with no storage here: reads call GetContainerSpeedRate and writes
        /// call SetContainerSpeedRate on the action.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public double SpeedRate
        {
            get { return action.GetContainerSpeedRate(); }
            set { action.SetContainerSpeedRate(value); }
        }

        /// <summary>
        /// Only the setter reaches the action, through SetContainerLightPower. The getter returns 0
        /// whatever was set, so reading the property back gives 0.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public double LightPower
        {
            get { return 0; }
            set { action.SetContainerLightPower(value); }
        }


        /// <summary>
        /// 清空药品
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void ClearDrugs()
        {
            action.ClearDrugs();
        }
        
        /// <summary>
        /// 检查是否存在状态
        /// </summary>
        /// <param name="physicalType"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public bool ContainsPhyType(int physicalType)
        {
            return action.ContainsPhyType(physicalType);
        }

        /// <summary>
        /// SwitchPressureCheck below follows the same pattern for pressure, next to SetMaxPressure.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void SwitchHeatCheck(bool isCheck)
        {
            action.SwitchHeatCheck(isCheck);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void SwitchPressureCheck(bool isCheck)
        {
            action.SwitchPressureCheck(isCheck);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void RegisterReactionNotify(LuaFunction callback, LuaTable luaTable)
        {
            // Both arguments are needed because the handler writes into luaTable and then invokes
            // callback. If either is null, the error is logged and no filter is registered.
            if(luaTable == null || callback == null)
            {
                ColoredLogger.LogError(UnityEngine.Color.red, "RegisterReactionNotify: LuaTable or callback is null");
                return;
            }

            // Each event overwrites the same luaTable with the reaction data and then calls
            // callback with the owner's insTable, not with luaTable. Lua therefore reads the
            // reaction from the table it registered, before the next event replaces it.
            var handler = new EventHandler<DrugReactionEventArgs>((sender, eventArgs) =>
            {
                Helper.ReactionDataToLuaTable( luaTable, eventArgs.DrugReac);
                callback.Call(Owner.insTable);
            });

            // The handler is stored by the action inside a ReactionEventFilter; this component
            // keeps no reference to it.
            action.RegisterReactionNotifyFilter(new ReactionEventFilter(handler));
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void RegisterArtifactNotify(LuaFunction callback, LuaTable luaTable, LuaTable propNames, LuaTable parameters)
        {
            // luaTable and callback are checked separately so the log names the missing one. In
            // either case nothing is registered.
            if(luaTable == null)
            {
                ColoredLogger.LogError(UnityEngine.Color.red, "RegisterArtifactNotifyFilter: LuaTable is null");
                return;
            }

            if(callback == null)
            {
                ColoredLogger.LogError(UnityEngine.Color.red, "RegisterArtifactNotifyFilter: callback is null");
                return;
            }

            // Same pattern as the reaction handler, except that the event's Datas are written into
            // luaTable with Helper.ArtPropertysToLuaTable.
            var handler = new EventHandler<DataEventArgs>((sender, eventArgs) =>
            {
                Helper.ArtPropertysToLuaTable(luaTable, eventArgs.Datas);
                callback.Call(Owner.insTable);
            });

            // propNames and parameters are converted once, here at registration, and stored in the
            // DataEventsFilter together with the handler.
            action.RegisterArtifactNotifyFilter(new DataEventsFilter(handler, Helper.LuaTableToString(propNames), Helper.LuaTableToParaData(parameters)));
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void RegisterContainerNotify(LuaFunction callback, LuaTable luaTable, LuaTable propNames, LuaTable parameters)
        {
            // Only callback is checked before this registration.
            if(callback == null)
            {
                ColoredLogger.LogError(UnityEngine.Color.red, "RegisterArtifactNotifyFilter: callback is null");
                return;
            }

            // Container-level counterpart of RegisterArtifactNotify. Datas is copied with
            // Helper.DictonaryToLuaTable, and the filter goes to RegisterContainerNotifyFilter.
            var handler = new EventHandler<DataEventArgs>((sender, eventArgs) =>
            {
                Helper.DictonaryToLuaTable(luaTable, eventArgs.Datas);
                callback.Call(Owner.insTable);
            });
            action.RegisterContainerNotifyFilter(new DataEventsFilter(handler, Helper.LuaTableToString(propNames), Helper.LuaTableToParaData(parameters)));
        }

        /// <summary>
        /// 获取容器记录(度过实验过程中过程产生的数据)
        /// </summary>
        /// <returns>The conainer record.</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public string GetContainerRecord()
        {
            // Serializes the action's record to a JSON string with LitJson's JsonMapper so Lua can
            // hold it. RecoverContainerRecord accepts that same string back.
            return JsonMapper.ToJson(action.GetContainerRecord());
        }

        /// <summary>
        /// 复原容器记录
        /// </summary>
        /// <param name="data">Data.</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void RecoverContainerRecord(string data)
        {
            // The string is parsed into a ContainerRecord before the action is called. If
            // JsonMapper throws on input it cannot parse, the action is never reached.
            action.RecoverContainerRecord(JsonMapper.ToObject<ContainerRecord>(data));
        }

        /// <summary>
        /// Returns false for any input and never consults the action or parameters.
        /// </summary>
        [Obsolete("")]
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow, FuncNetPro = FUNCNETPRO.no)]
        public bool ContainsArtifact(LuaTable parameters)
        {
            return false;
        }

        /// <summary>
        /// containerType is ignored and only type reaches the action, so this behaves like
        /// CreateContainer(int).
        /// </summary>
        [Obsolete("Please Use CreateContainer Wiht One Para")]
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public string CreateContainer(int containerType, int type)
        {
            return action.CreateContainer(type);
        }

        /// <summary>
        /// Returns default, 0.0 for double, without reading luaTable or the action.
        /// GetPhyTypeArtifactMass below does the same.
        /// </summary>
        [Obsolete("")]
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public double GetPhyTypeArtifactVolume(LuaTable luaTable)
        {
            return default;
        }

        [Obsolete("")]
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public double GetPhyTypeArtifactMass(LuaTable luaTable)
        {
            return default;
        }

        /// <summary>
        /// Unlike the other obsolete members, which return fixed values, this still forwards artID
        /// to the action's RemoveDrug.
        /// </summary>
        [Obsolete("")]
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Allow,FuncNetPro = FUNCNETPRO.no)]
        public void RemoveDrug(string artID)
        {
            action.RemoveDrug(artID);
        }
    }
}
