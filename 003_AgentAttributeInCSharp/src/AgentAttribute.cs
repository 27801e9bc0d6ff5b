using System;
using System.Linq;
namespace AgentAttributeInCSharp
{
    public enum LUAACCESSTYPE
    {
        NormalInCSharp = 0,
        LuaCanAccess = 1,
        // The names other versions of the program give LuaCanAccess (011, 012, 059, 138 use them).
        ENABLE = LuaCanAccess,
        READWRITE = LuaCanAccess,
        LUAREADABLE = LuaCanAccess,
        Access = LuaCanAccess,
        Allow = LuaCanAccess,
        Public = LuaCanAccess,
        cs = LuaCanAccess,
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
        // The names other versions of the program give these modes (011, 012, 059, 138 use them):
        // a call run where it is made, and a client's call told to the server, or shared by all.
        None = Normal,
        NONE = Normal,
        Local = Normal,
        NOT = Normal,
        no = Normal,
        DISABLE = Normal,
        CL_TellServer = ReliableRunOnServer,
        NETABLE = ReliableBroadcast,
    }
}
