using System;
using System.Collections.Generic;
using System.Linq;
using NLua;
using UnityEngine;

namespace AgentSystem
{
    /// <summary>
    /// Who drives an agent: its own process alone (Authority: the server, or a program without a link), a copy
    /// that follows the server (SimulatedProxy), or the client's own player (AutonomousProxy).
    /// </summary>
    public enum RoleType
    {
        None = 0,
        SimulatedProxy,
        AutonomousProxy,
        Authority,
    }

    /// <summary>
    /// One agent: an instance of a Lua agent class (insTable, whose functions are the class's), bound to a scene
    /// object (agentObj, self.gameObject in Lua), with one of each agent component (self.NAME in Lua). The system
    /// calls its Lua Start once it is bound, Update(deltaTime) each frame and OnDestroy at the end.
    /// </summary>
    public class Agent
    {
        public Lua _lua;
        public int id;
        public int ownerID;
        public string className;
        public LuaTable insTable;
        public LuaTable classTable;
        public RoleType roleType = RoleType.None;
        /// <summary>How far (in world units) another player's agent may be for this one to matter to it.</summary>
        public float RelevantDis = 100f;
        public Dictionary<string, AgentComponentBase> componentList = new Dictionary<string, AgentComponentBase>();
        internal bool started;
        internal bool destroyed;

        GameObject obj;
        public GameObject agentObj
        {
            get { return obj; }
            set
            {
                obj = value;
                if (insTable != null)
                    insTable["gameObject"] = value;
            }
        }

        public Agent(Lua lua)
        {
            _lua = lua;
        }

        public virtual void Init(string className, LuaTable lAgent, int agentId)
        {
            this.className = className;
            insTable = lAgent;
            id = agentId;
            insTable["id"] = agentId;
            foreach (var type in AgentSystem.singleton.ComponentTypes)
            {
                try
                {
                    var comp = (AgentComponentBase)Activator.CreateInstance(type, true);
                    comp.Name = AgentComponentBase.LuaName(type);
                    AddComp(comp);
                }
                catch (Exception e)
                {
                    AgentSystem.printException("Agent component " + type.Name + " not created: {0}", e);
                }
            }
        }

        void AddComp(AgentComponentBase comp)
        {
            comp.Owner = this;
            componentList[comp.Name] = comp;
            var caller = new ComponentCaller(comp, AgentComponentBase.LuaMethods(comp.GetType()));
            comp.Caller = caller;
            var names = (LuaTable)_lua.DoString("return {}", "names")[0];
            long i = 1;
            foreach (var name in caller.Names)
                names[i++] = name;
            insTable[comp.Name] = AgentSystem.singleton.CallLua("__AgentComponentTable", caller, names)[0];
        }

        public virtual void SetOwner(int Id)
        {
            ownerID = Id;
        }

        /// <summary>
        /// Without a link, or on the server, the agent is the program's own (Authority); on a client it follows the
        /// server (SimulatedProxy).
        /// </summary>
        public virtual void InitRoleType(bool bNetWorkCeate = false)
        {
            roleType = AgentSystem.singleton.IsClient ? RoleType.SimulatedProxy : RoleType.Authority;
        }

        public virtual void OnUpdate(double DeltaTime)
        {
            foreach (var comp in componentList.Values.ToList())
            {
                if (comp.IsActive)
                    comp.OnUpdate(DeltaTime);
            }
            if (HasLuaFunc("Update"))
                CallLuaFunc("Update", new List<object> { DeltaTime });
        }

        /// <summary>Puts a component (a reconnected player's, kept while it waited) in place of this agent's of the same name.</summary>
        public void ReplaceComp(AgentComponentBase comp)
        {
            AgentComponentBase old;
            if (componentList.TryGetValue(comp.Name, out old) && old != comp)
                old.OnDestroy();
            AddComp(comp);
        }

        public Vector3 GetPosition()
        {
            return agentObj != null ? agentObj.transform.position : Vector3.zero;
        }

        bool HasLuaFunc(string name)
        {
            return insTable != null && insTable[name] is LuaFunction;
        }

        /// <summary>Calls the agent's Lua function name(self, args...); a missing function is logged and gives null.</summary>
        public object[] CallLuaFunc(string name, List<object> args)
        {
            var func = insTable == null ? null : insTable[name] as LuaFunction;
            if (func == null)
            {
                Debug.LogWarning("Agent " + className + " has no Lua function " + name);
                return null;
            }
            var values = new List<object> { insTable };
            if (args != null)
                values.AddRange(args);
            return func.Call(values.ToArray());
        }

        /// <summary>The names of the agent's Lua functions: its class's and its own.</summary>
        public List<string> GetAllFuncs()
        {
            var names = new List<string>();
            foreach (var table in new[] { classTable, insTable })
            {
                if (table == null)
                    continue;
                foreach (var key in table.Keys)
                {
                    if (table[key] is LuaFunction && !names.Contains(key.ToString()))
                        names.Add(key.ToString());
                }
            }
            return names;
        }

        internal void Start()
        {
            started = true;
            if (HasLuaFunc("Start"))
                CallLuaFunc("Start", null);
        }

        public virtual void OnDestroy()
        {
            if (destroyed)
                return;
            destroyed = true;
            try
            {
                if (started && HasLuaFunc("OnDestroy"))
                    CallLuaFunc("OnDestroy", null);
            }
            finally
            {
                foreach (var comp in componentList.Values.ToList())
                    comp.OnDestroy();
                AgentSystem.singleton.manager.Remove(this);
            }
        }
    }
}
