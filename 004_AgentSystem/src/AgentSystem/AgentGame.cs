using System.Collections.Generic;

namespace AgentSystem
{
    /// <summary>
    /// The server's session: the components of players whose connection closed, kept switched off by client
    /// address until the player comes back (PlayerControl.CheckReconnect).
    /// </summary>
    public class AgentGame
    {
        readonly Dictionary<string, AgentComponentBase> reconnectComps = new Dictionary<string, AgentComponentBase>();

        public void AddReconnectComp(string ip, AgentComponentBase comp)
        {
            comp.SetActive(false);
            reconnectComps[ip] = comp;
        }

        /// <summary>The component waiting for this address, handed out once; null when none waits.</summary>
        public AgentComponentBase GetReconnectComp(string ip)
        {
            AgentComponentBase comp;
            if (ip == null || !reconnectComps.TryGetValue(ip, out comp))
                return null;
            reconnectComps.Remove(ip);
            return comp;
        }
    }
}
