using System;
using System.Linq;
namespace AgentAttributeInCSharp
{
    public enum LUAACCESSTYPE
    {
        NormalInCSharp = 0,
        LuaCanAccess = 1,
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AgentAttribute : System.Attribute
    {
        public LUAACCESSTYPE LuaAccess = LUAACCESSTYPE.NormalInCSharp;
    }
    /// <summary>
    /// Each reliable mode is its unreliable counterpart plus 3, e.g. RunOnServer 1 and
    /// ReliableRunOnServer 4.
    /// </summary>
    public enum FUNCNETPRO
    {
        Normal = 0,
        RunOnServer = 1,
        RunOnClient = 2,
        Broadcast=3,
        ReliableRunOnServer =4,
        ReliableRunOnClient=5,
        ReliableBroadcast =6,
    }
}
