using UnityEngine;

namespace AgentSystem
{
    /// <summary>Marks a scene object with the agent bound to it (118's logic editor binds agents this way).</summary>
    public class AgentTagComponent : MonoBehaviour
    {
        public Agent agent;
    }
}
