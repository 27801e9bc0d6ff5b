/*
 * Exposes a chemistry action to the agent system and to Lua as a component. Each property and
 * method forwards to an IBaseChemistryAction held in baseAction, which is created lazily the first
 * time BaseAction is read, through the overridable InitAction. The base InitAction does nothing,
 * so a subclass has to assign baseAction there; otherwise BaseAction stays null and every
 * forwarding call throws. Lua callers can subscribe to value changes, and the handler's work goes
 * through Loom.QueueOnMainThread before it touches Lua tables.
 */
using LanteVia;
using NLua;
using System;
using AgentAttributeInCSharp;
using UnityEngine;
using AgentSystem;
using ASETool;
namespace AgentSystemExtension
{
    public class AgentComponent_BaseChemistryAction : AgentComponentBase, IBaseChemistryAction
    {
        /// <summary>
        /// Protected so that subclasses can assign it in InitAction and read it through their own
        /// typed accessors; it stays null until the first access.
        /// </summary>
        protected IBaseChemistryAction baseAction;
        /// <summary>
        /// Lazy accessor: on a read that finds baseAction null it calls InitAction, then returns
        /// whatever baseAction holds, which is still null if InitAction assigned nothing.
        /// </summary>
        private IBaseChemistryAction BaseAction
        {
            get
            {
                if (baseAction == null)
                {
                    InitAction();
                }
                return baseAction;
            }
        }
        /// <summary>
        /// The static constructor runs once, before the first instance or static member of this
        /// type is used, so Loom is initialized before any change handler queues work through it.
        /// </summary>
        static AgentComponent_BaseChemistryAction()
        {
            Loom.Initialize();
        }
        /// <summary>
        /// Subclass hook that creates the concrete action and stores it in baseAction; BaseAction
        /// calls it every time it is read while baseAction is still null.
        /// </summary>
        protected virtual void InitAction()
        {

        }

        /// <summary>
        /// Replicated property read straight from the wrapped action.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public string ID { get => BaseAction.ID; }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public bool BindComponent(string componentId)
        {
            return BaseAction.BindComponent(componentId);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void UnbindComponent()
        {
            BaseAction.UnbindComponent();
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void BindAttrChangeFunction(LuaFunction callback, LuaTable luaTable)
        {
            // Wraps the Lua callback in a .NET handler; each change event hands the work to
            // Loom.QueueOnMainThread instead of filling the table inside the raising call.
            EventHandler<ValueChangedEventArgs> a = (o, args) =>
            {
                Loom.QueueOnMainThread(() =>
                {
                    if (callback != null)
                    {
                        // The same Lua table is filled in again on every change event. Entry i+1
                        // must already be a table for each changed parameter, or that parameter's
                        // details are not filled in.
                        luaTable["ComponentId"] = args.ComponentId;
                        // Lua arrays are 1-based, so changed parameter i is written to key i+1;
                        // for example, two changes set count to 2 and fill luaTable[1] and
                        // luaTable[2].
                        luaTable["count"] = args.mList.Count;
                        for (int i = 0; i < args.mList.Count; i++)
                        {
                            ValueChangedEventArgs.ParamObject p = args.mList[i];
                            LuaTable lp = luaTable[i + 1] as LuaTable;
                            if (lp == null)
                            {
                                continue;
                            }
                            lp["ParamKey"] = p.ParamKey;
                            lp["OldValue"] = p.OldValue;
                            lp["NewValue"] = p.NewValue;
                        }
                        // The callback receives Owner.insTable as its only argument, so the change
                        // details reach Lua only through the luaTable the caller passed in.
                        callback.Call(Owner.insTable);
                    }
                });


            };
            // Every call registers a new handler and keeps no reference to it, so handlers added
            // here cannot later be passed to UnregisterValueChangeCallback.
            RegisterValueChangeCallback(a);
        }

        public void RegisterValueChangeCallback(EventHandler<ValueChangedEventArgs> callback)
        {
            BaseAction.RegisterValueChangeCallback(callback);
        }

        public void UnregisterValueChangeCallback(EventHandler<ValueChangedEventArgs> callback)
        {
            BaseAction.UnregisterValueChangeCallback(callback);
        }

        /// <summary>
        /// Get and Set pass the name and value through unchanged; any lookup or validation is left
        /// to the wrapped action.
        /// </summary>
        public object Get(string attrName)
        {
            return BaseAction.Get(attrName);
        }

        public void Set(string attrName, object attrValue)
        {
            BaseAction.Set(attrName, attrValue);
        }

    }
}
