using UnityEngine;

namespace ASETool
{
    /// <summary>An entity action that works on the scene object of the agent (entity) it is bound to.</summary>
    public interface ISRBindEntity
    {
        bool Bind(ulong entityID);
    }

    /// <summary>
    /// Binds to an entity, the agent of that id in the agent system, and keeps its scene object as GO.
    /// Bind fails for an unknown id; GO is null for an agent without a scene object.
    /// </summary>
    public class SRBaseBindEntity : ISRBindEntity
    {
        public ulong EntityID { get; private set; }

        public GameObject GO { get; private set; }

        public virtual bool Bind(ulong entityID)
        {
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)entityID);
            if (agent == null)
                return false;
            EntityID = entityID;
            GO = agent.agentObj;
            return true;
        }
    }
}
