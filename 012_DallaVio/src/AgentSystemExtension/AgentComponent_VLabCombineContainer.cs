/*
 * Lets Lua scripts drive a combine chemistry container through an agent component that forwards
 * each call to an IVLabCombineContainer action, looked up once from the owning agent and then
 * cached. Most methods pass their arguments straight through. A few convert Lua tables into C#
 * lists or dictionaries first. Container records travel as LitJson text. The two Register methods
 * wrap a Lua callback in an EventHandler. That handler copies each event's data into a Lua table
 * supplied by the caller and then calls the callback with the owner's instance table. The C# side
 * delivers data only by mutating that shared table.
 */
using System;
using System.Collections.Generic;
using ASETool;
using DallaVio;
using AgentAttributeInCSharp;
using LitJson;
using NLua;
using RalvoRo.ChemistryContainer;
using UnityEngine;

namespace AgentSystemExtension
{
    public class AgentComponent_VLabCombineContainer : AgentSystem.AgentComponentBase
    {
        /// <summary>
        /// Cached action; it stays null until the first access of the action property finds one.
        /// </summary>
        private IVLabCombineContainer _action = null;

        private IVLabCombineContainer action
        {
            get
            {
                // The lookup is cached only when it succeeds; if GetAction returns null, every
                // later access tries again.
                if (_action == null)
                {
                    _action = this.GetAction<IVLabCombineContainer>();
                }
                return _action;
            }
        }
        
        /// <summary>
        /// Every public method here carries this same attribute, with Lua access enabled and
        /// FuncNetPro disabled; keep it on new methods that Lua must reach.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool Bind(ulong entityID)
        {
            return action.Bind(entityID);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool AddChannelPhysicalType(string childName, string channelName, int physicalType)
        {
            return action.AddChannelPhysicalType(childName, channelName, physicalType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool AddDrug(string childName, string channelName, int drugId, double amount, int phyType)
        {
            return action.AddDrug(childName, channelName, drugId, amount, phyType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void ClearDrugs(string childName)
        {
            action.ClearDrugs(childName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool ContainsComponent(string childName, string artID)
        {
            return action.ContainsComponent(childName, artID);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool ContainsPhyType(string childName, int physicalType)
        {
            return action.ContainsPhyType(childName, physicalType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public string CreateContainer(int containerType)
        {
            return action.CreateContainer(containerType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool DestroyContainer()
        {
            return action.DestroyContainer();
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool FullWithAir(string childName)
        {
            return action.FullWithAir(childName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public double GetChannelPressure(string childName, string channelName)
        {
            return action.GetChannelPressure(childName, channelName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public double GetContainerSpeedRate(string childName)
        {
            return action.GetContainerSpeedRate(childName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public double GetContainerVolume(string childName)
        {
            return action.GetContainerVolume(childName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void SwitchHeatCheck(string childName, bool isCheck)
        {
            action.SwitchHeatCheck(childName, isCheck);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void SwitchPressureCheck(string childName, bool isCheck)
        {
            action.SwitchPressureCheck(childName, isCheck);
        }

        // 传递物质内部化学性质
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void RegisterArtifactNotifyFilter(string childName, LuaFunction callback, LuaTable luaTable, string phyType, string operateType, LuaTable propNames)
        {
            // The handler closes over callback, luaTable and the Owner, so it uses whatever those
            // reference at event time, not at registration time.
            var callbackHandler = new EventHandler<DataEventArgs>((sender, eventArgs) =>
            {
                // With no target table the event is logged and dropped, and the callback is not
                // called.
                if (luaTable == null)
                {
                    Debug.LogError("LuaTable is null");
                    return;
                }
                // With a null callback nothing is copied into the table at all.
                if (callback != null)
                {
                    foreach (var data in eventArgs.Datas)
                    {
                        if (data.Key.Equals(ArtifactProperty.MatterInfos))
                        {
                            // The caller's table must already hold a Lua table under the
                            // MatterInfos key; this code fills it but never creates it.
                            LuaTable luaList = luaTable[data.Key] as LuaTable;
                            var value = data.Value as List<RalvoRo.ChemistryEngine.Interface.ChemMatterInfo>;
                            if (value != null)
                            {
                                // count is the number of valid entries; slots past it left over
                                // from a larger earlier event are not cleared, so Lua readers
                                // should stop at count.
                                luaList["count"] = value.Count;
                                // Fills Lua's 1-based slots from the end; with three infos it
                                // writes slot 3 from index 2, then slot 2 from index 1, then slot
                                // 1 from index 0.
                                for (int i = value.Count - 1; i >= 0; i--)
                                {
                                    var val = value[i];
                                    // Each slot must already be a table; elem is only written
                                    // into, so the Lua side has to pre-build at least value.Count
                                    // element tables.
                                    LuaTable elem = luaList[i + 1] as LuaTable;
                                    elem[ArtifactProperty.matName] = val.matName;
                                    elem[ArtifactProperty.color] = val.color;
                                    elem[ArtifactProperty.massPercent] = val.massPercent;
                                    elem[ArtifactProperty.volumePercent] = val.volumePercent;
                                }
                            }
                        }
                        else if (data.Key.Equals(ArtifactProperty.OperateTypes))
                        {
                            // OperateTypes uses the same count-plus-1-based layout, but each slot
                            // receives the string itself rather than a sub-table.
                            LuaTable luaList = luaTable[data.Key] as LuaTable;
                            var value = data.Value as List<string>;
                            if (value != null)
                            {
                                luaList["count"] = value.Count;
                                for (int i = value.Count - 1; i >= 0; i--)
                                {
                                    luaList[i + 1] = value[i];
                                }
                            }
                        }
                        else if (data.Key.Equals(ArtifactProperty.ArtOperateTypeData))
                        {
                            // ArtOperateTypeData is never copied into the Lua table.
                            continue;
                        }
                        else
                        {
                            // Any other key is stored as the raw value under the same key,
                            // overwriting what was there.
                            luaTable[data.Key] = data.Value;
                        }
                    }
                    
                    
                    // The callback gets the owner's instance table, not luaTable; the event data
                    // reaches Lua only through the table mutated above.
                    callback.Call(Owner.insTable);
                }
            });

            // A null propNames gives an empty list; otherwise each table value is turned into a
            // string with ToString.
            var propNameList = new List<string>();
            if (propNames != null)
            {
                var propNameCollection = propNames.Values;
                foreach (var propName in propNameCollection)
                {
                    propNameList.Add(propName.ToString());
                }
            }
           
            var eventsFilter = new DataEventsFilter(callbackHandler, phyType, operateType, propNameList);
            
            // The filter goes to the named child container, which decides when the handler runs.
            action.RegisterArtifactNotifyFilter(childName, eventsFilter);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void RegisterContainerNotifyFilter(string childName, LuaFunction callback, LuaTable luaTable, string phyType, string operateType, LuaTable propNames)
        {
            // Unlike the artifact handler, every key, list-valued ones included, is copied as a
            // raw value with no special layout.
            var callbackHandler = new EventHandler<DataEventArgs>((sender, eventArgs) =>
            {
                if (callback != null)
                {
                    foreach (var data in eventArgs.Datas)
                    {
                        luaTable[data.Key] = data.Value;
                    }
                    callback.Call(Owner.insTable);
                }
            });

            var propNameList = new List<string>();
            if (propNames != null)
            {
                var propNameCollection = propNames.Values;
                foreach (var propName in propNameCollection)
                {
                    propNameList.Add(propName.ToString());
                }
            }
           
            var eventsFilter = new DataEventsFilter(callbackHandler, phyType, operateType, propNameList);
            
            action.RegisterContainerNotifyFilter(childName, eventsFilter);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool RemoveChannelPhysicalType(string childName, string channelName, int physicalType)
        {
            return action.RemoveChannelPhysicalType(childName, channelName, physicalType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void RemoveDrug(string childName, string artID)
        {
            action.RemoveDrug(childName, artID);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void RemoveLinkContainerPropertys(string childName, string containerID)
        {
            action.RemoveLinkContainerPropertys(childName, containerID);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool SetChannelAngle(string childName, string channelName, double angle)
        {
            return action.SetChannelAngle(childName, channelName, angle);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool SetChannelPhysicalTypes(string childName, string channelName, LuaTable physicalTypes)
        {
            // The Lua table is converted by Helper.LuaTableToPhyType before it is forwarded.
            return action.SetChannelPhysicalTypes(childName, channelName, Helper.LuaTableToPhyType(physicalTypes));
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool SetChannelRate(string childName, string channelName, double rate)
        {
            return action.SetChannelRate(childName, channelName, rate);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void SetContainerPropertys(string childName, LuaTable propertys)
        {
            // Helper.Convert turns the Lua table into the dictionary form the action expects.
            action.SetContainerPropertys(childName, Helper.Convert(propertys));
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void SetContainerSpeedRate(string childName, double speedRate)
        {
            action.SetContainerSpeedRate(childName, speedRate);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool SwitchChannel(string childName, string channelName, bool isClose)
        {
            return action.SwitchChannel(childName, channelName, isClose);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool TakeDrug(string childName, string channelName, string artID, double amount)
        {
            return action.TakeDrug(childName, channelName, artID, amount);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool TransDrug(string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
        {
            // Transfers by channel name only; no child container is named.
            return action.TransDrug(channelName, toOwnerID, toOwnerChannelName, artID, amount);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public bool TransDrug(string childName, string channelName, string toOwnerID, string toOwnerChannelName, string artID, double amount)
        {
            // childName is not forwarded; this overload makes the same action call as the
            // five-argument TransDrug above.
            return action.TransDrug(channelName, toOwnerID, toOwnerChannelName, artID, amount);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void UnRegisterArtifactNotifyFilter(string childName, IDataEventsFilter eventsFilter)
        {
            // Takes a filter object, not a Lua callback; it must be the same filter instance that
            // was registered for that child.
            action.UnRegisterArtifactNotifyFilter(childName, eventsFilter);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void UnRegisterContainerNotifyFilter(string childName, IDataEventsFilter eventsFilter)
        {
            action.UnRegisterContainerNotifyFilter(childName, eventsFilter);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void UpdateLinkContainerPropertys(string childName, string containerID, LuaTable containerPropertys)
        {
            action.UpdateLinkContainerPropertys(childName, containerID, Helper.Convert(containerPropertys));
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public string GetContainerRecord(string childName)
        {
            // The record is serialized with LitJson, so Lua holds it as a string it can later give
            // back to RecoverContainerRecord.
            return JsonMapper.ToJson(action.GetContainerRecord(childName));
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE, FuncNetPro = FUNCNETPRO.DISABLE)]
        public void RecoverContainerRecord(string childName, string data)
        {
            // The text must deserialize into a ContainerRecord; it normally comes from
            // GetContainerRecord.
            action.RecoverContainerRecord(childName, JsonMapper.ToObject<ContainerRecord>(data));
        }
    }
}
