using System.Collections.Generic;
using System.Linq;
using NLua;
using UnityEngine;

namespace AgentSystem
{
    /// <summary>The agents of the program, numbered from 1 in the order they are made.</summary>
    public class AgentManager
    {
        readonly Dictionary<int, Agent> agents = new Dictionary<int, Agent>();
        int nextId = 1;

        public IEnumerable<Agent> Agents { get { return agents.Values.ToList(); } }

        /// <summary>
        /// Makes an agent of a loaded Lua class (AgentSystem.AddAddtiveAgentClass) for the owner; lAgent is its
        /// instance table, a new one when null. A class with PlayerControl = true makes a player's agent.
        /// Null when no such class is loaded.
        /// </summary>
        public Agent InstanceOneAgent(string className, int ownerId, LuaTable lAgent, bool bNetWorkCreate)
        {
            var system = AgentSystem.singleton;
            var classTable = system.GetAgentClass(className);
            if (classTable == null)
            {
                Debug.LogError("Agent class not loaded: " + className);
                return null;
            }
            if (lAgent == null)
                lAgent = (LuaTable)system.CallLua("__AgentInstance", classTable)[0];
            Agent agent = true.Equals(classTable["PlayerControl"]) ? new PlayerControl(system._lua) : new Agent(system._lua);
            agent.classTable = classTable;
            int id = nextId++;
            agents.Add(id, agent);
            agent.Init(className, lAgent, id);
            agent.SetOwner(ownerId);
            agent.InitRoleType(bNetWorkCreate);
            return agent;
        }

        public Agent GetAgentById(int id)
        {
            Agent agent;
            return agents.TryGetValue(id, out agent) ? agent : null;
        }

        public Agent GetAgentByObj(GameObject obj)
        {
            if (obj == null)
                return null;
            return agents.Values.FirstOrDefault(a => a.agentObj == obj);
        }

        /// <summary>The agent whose object is named so (scene objects bound in the logic editor are named by their guid).</summary>
        public Agent GetAgentByObjName(string name)
        {
            return agents.Values.FirstOrDefault(a => a.agentObj != null && a.agentObj.name == name);
        }

        /// <summary>The agent an AgentTagComponent on the object so named points at.</summary>
        public Agent GetAgentByObjByTag(string name)
        {
            var tag = Object.FindObjectsOfType<AgentTagComponent>().FirstOrDefault(t => t.gameObject.name == name);
            return tag == null ? null : tag.agent;
        }

        internal void Remove(Agent agent)
        {
            agents.Remove(agent.id);
        }
    }
}
