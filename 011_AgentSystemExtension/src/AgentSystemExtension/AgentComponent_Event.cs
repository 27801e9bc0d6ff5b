/*
 * Lets Lua register click handlers on the agent's object and runs them when it is clicked.
 * Handlers sit in one dictionary keyed by name: a Lua function name with stored arguments, a
 * persistent LuaFunction, or a one-shot LuaFunction keyed by its hash code. Every add or remove
 * calls RefreshClickState, which creates the click performance when the first handler arrives and
 * deletes it when the last leaves, with clickId recording whether it exists. A click runs
 * CallBack, which invokes each non-null handler and afterwards drops the one-shot ones.
 */
using System.Collections.Generic;
using System.Linq;
using AgentAttributeInCSharp;
using ASEInteractive;
using AgentSystem;
using SRInputPerformanceLib;
using SRInputInteractiveLib;
using UnityEngine;

namespace AgentSystemExtension
{
    /// <summary>
    /// One registered click handler; type picks which of the other fields CallBack uses.
    /// </summary>
    public class EventData
    {
        public EventCallBackType type;
        public string LuaFuncName;
        public object[] Args;
        public NLua.LuaFunction Function;

        public EventData(string funcName, params object[] args)
        {
            LuaFuncName = funcName;
            Args = args;
            type = EventCallBackType.FunctionName;
        }

        /// <summary>
        /// isOnce selects OnceFunction, which CallBack removes after its first call.
        /// </summary>
        public EventData(NLua.LuaFunction function, bool isOnce)
        {
            Function = function;
            if (isOnce)
                type = EventCallBackType.OnceFunction;
            else
                type = EventCallBackType.LuaFunction;
        }
    }
    /// <summary>
    /// 适配激光交互数据
    /// </summary>
    public class AgentComponent_Event : AgentComponentBase
    {
        /// <summary>
        /// Used in place of Args when a handler was registered with a null args array.
        /// </summary>
        private List<object> emptyList = new List<object>();
        // 事件名 - 回调调用的对应的lua函数名
        private Dictionary<string, EventData> _eventDict = new Dictionary<string, EventData>();
        private List<string> useleseList = new List<string>();
        // 用于回调的Agent
        protected Agent _agent = null;

        /// <summary>
        /// RefreshClickState treats 0 as meaning no click performance has been created.
        /// </summary>
        private int clickId = 0;
        /// <summary>
        /// Resolved lazily from Owner.agentObj on first use and cached; if no agent matches it
        /// stays null and the lookup is retried on the next access.
        /// </summary>
        protected virtual Agent agent
        {
            get
            {
                if (_agent == null)
                {
                    GetAgentByObj();
                }

                return _agent;
            }
        }

        protected void GetAgentByObj()
        {
            _agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(Owner.agentObj);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void OnClick(string funcName, params object[] args)
        {
            EventData data = new EventData(funcName, args);
            AddDict(funcName, data);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void DisableClick(string funcName)
        {
            RemoveDict(funcName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void OnClickFunc(string funckey, NLua.LuaFunction func)
        {
            EventData data = new EventData(func,false);
            AddDict(funckey, data);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void DisableClickFunc(string funckey)
        {
            RemoveDict(funckey);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void OnceClickFunc(NLua.LuaFunction func)
        {
            EventData data = new EventData(func, true);
            // The key is the function's hash code, so registering the same function object twice
            // replaces the entry rather than adding a second one.
            string funckey = func.GetHashCode().ToString();
            AddDict(funckey, data);
        }

        private void CallBack(SRInteractiveData interactiveData)
        {
            useleseList.Clear();
            // Iterates a snapshot, so a handler that adds or removes entries does not break the
            // loop; one-shot keys are gathered in useleseList and removed only after every handler
            // has run.
            foreach (var functb in _eventDict.ToList())
            {
                if (functb.Value != null)
                {
                    switch (functb.Value.type)
                    {
                        case EventCallBackType.FunctionName:
                            OnEventCallback(functb.Value);
                            break;
                        
                        case EventCallBackType.LuaFunction:
                            functb.Value.Function.Call(Owner.insTable);
                            break;
                        
                        case EventCallBackType.OnceFunction:
                            functb.Value.Function.Call(Owner.insTable);
                            useleseList.Add(functb.Key);
                            break;
                    }
                   
                }
            }
            CheckUseless();
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void RemoveClickComponent()
        {
            // Deletes the performance and resets clickId but keeps _eventDict, so the next add or
            // remove while handlers are still present creates it again.
            SRPerformanceFacade.DelPerformance<ISRClickComponent>(Owner.agentObj);
            clickId = 0;
        }

        private void OnEventCallback(EventData data)
        {
            if (agent != null)
            {
                // Args stored by OnClick become the Lua call's argument list; nothing is called if
                // no agent was found.
                var args = data.Args != null ? data.Args.ToList() : emptyList;
                agent.CallLuaFunc(data.LuaFuncName, args);
            }
        }

        private void AddDict(string key, EventData data)
        {
            if (key == null)
            {
                return;
            }
            // Reusing a key replaces its handler, e.g. calling OnClick("f") twice leaves one entry
            // that calls f with the newer args.
            if (_eventDict.ContainsKey(key))
            {
                _eventDict[key] = data;
            }
            else
            {
                _eventDict.Add(key, data);
            }
            RefreshClickState();
        }

        private void RemoveDict(string key)
        {
            if (key == null)
            {
                return;
            }
            if (_eventDict.ContainsKey(key))
            {
                _eventDict.Remove(key);
            }

            RefreshClickState();
        }
        private void CheckUseless()
        {
            foreach (var rmkeys in useleseList)
            {
                RemoveDict(rmkeys);
            }
        }

        private void RefreshClickState()
        {
            // Example: the first handler added makes Count 1 with clickId 0, so the performance is
            // created with CallBack bound to "mastercontrol0"; later adds change nothing; removing
            // the last handler makes Count 0 and deletes it.
            if (_eventDict.Count == 0 && clickId!=0)
            {
                SRPerformanceFacade.DelPerformance<ISRClickComponent>(Owner.agentObj);
                clickId = 0;
            }
            else if (_eventDict.Count > 0 && clickId==0)
            {
                SRPerformanceFacade.CreatePerformance<ISRClickComponent>(Owner.agentObj,"",out clickId).SetCallBack("mastercontrol0", CallBack);
            }
        }
        public override void OnDestroy()
        {
            base.OnDestroy();

            // Deleted on teardown whatever clickId holds.
            SRPerformanceFacade.DelPerformance<ISRClickComponent>(Owner.agentObj);
        }
    }
}
