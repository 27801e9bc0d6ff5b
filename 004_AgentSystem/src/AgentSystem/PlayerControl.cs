/*
 * Player-specific agent. On clients it marks the locally owned player as an autonomous proxy, and
 * it swaps in a reconnection component kept for an address. It also answers per-frame distance
 * relevance queries through a cache that is cleared on every update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using NLua;

namespace AgentSystem
{
    public class PlayerControl :Agent
    {
        public string ipAdress;
        public const string RECONNECTION = "ReConnection";
        public PlayerControl(Lua lua):base(lua)
        {

        }
        public override void Init(string className, LuaTable lAgent, int agentId)
        {
            base.Init(className, lAgent, agentId);
        }

        public override void SetOwner(int Id)
        {
            base.SetOwner(Id);
        }

        public override void InitRoleType(bool bNetWorkCeate = false)
        {
            base.InitRoleType(bNetWorkCeate);
            // Only on a client, and only for the player whose owner id matches this connection's
            // player id; every other case keeps the role set by the base.
            if (!AgentSystem.singleton.bServer && AgentSystem.ConnectionPlayerID == ownerID)
            {
                roleType = RoleType.AutonomousProxy;
            }
        }
        /// <summary>
        /// Relevance results keyed by the other agent's id, reused within one update and cleared by
        /// OnUpdate.
        /// </summary>
        Dictionary<int, bool> dictRelevancy = new Dictionary<int, bool>();
        public override void OnUpdate(double DeltaTime)
        {
            base.OnUpdate(DeltaTime);
            dictRelevancy.Clear();
        }

        public bool CheckReconnect(string ip)
        {
            // Asks the game for a component kept for this address; if one exists it replaces the
            // current one, is reactivated, and true is returned.
            var reComp = AgentSystem.singleton.game.GetReconnectComp(ip);
            if (reComp != null)
            {
                ReplaceComp(reComp);
                reComp.SetActive(true);
                log4net.ActionLogger.Info("---------User " + ip +"Reconnect:--------");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取待机也就是可以重连接的Agent(注意：该方法只适用玩家登录的断线重连)
        /// </summary>
        /// <returns></returns>
        public AgentComponentBase GetReconnectionComp()
        {
            AgentComponentBase result = null;

            foreach (var comp in componentList)
            {
                // A component matches when the second '_'-separated piece of its full type name is
                // ReConnection, e.g. NS.Player_ReConnection splits into [NS.Player, ReConnection].
                // The first match in componentList order is returned.
                var classStrs = comp.Value.GetType().FullName.Split('_');
                if (classStrs.Length > 1 && classStrs[1] == RECONNECTION)
                {
                    result = comp.Value;
                    return result;
                }
            }

            return result;
        }

        public bool IsNetRelevantFor(Agent other)
        {
            bool relevantFor;
            if (this.dictRelevancy.TryGetValue(other.id, out relevantFor))
                return relevantFor;
            var dis = this.GetPosition();
            var d = other.GetPosition();
            // Relevant when the distance between the two positions is within the other agent's
            // RelevantDis.
            relevantFor = ((double)Vector3.Distance(dis, d) <= other.RelevantDis);
            this.dictRelevancy.Add(other.id, relevantFor);
            return relevantFor;
        }
    }
}
