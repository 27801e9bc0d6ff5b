/*
 * Tests how AgentAttriInFunction marks are read. GetCustom on a marked method returns the mark's
 * LuaAccess and FuncNetPro values. GetCustom and GetAttributeValue return null for an unmarked
 * method, a name without a dot, or a type name that does not resolve.
 */
using AgentAttributeInCSharp;
using Xunit;

namespace Tests.AgentAttributeInCSharp
{
    public class AgentAttriInFunctionTests
    {
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LuaCanAccess, FuncNetPro = FUNCNETPRO.ReliableBroadcast)]
        public void Marked() { }

        public void Unmarked() { }

        [Fact]
        public void ReadsMarkFromMethod()
        {
            var attr = AgentAttriInFunction.GetCustom(typeof(AgentAttriInFunctionTests).GetMethod("Marked"));
            Assert.Equal(LUAACCESSTYPE.LuaCanAccess, attr.LuaAccess);
            Assert.Equal(FUNCNETPRO.ReliableBroadcast, attr.FuncNetPro);
        }

        [Fact]
        public void UnmarkedOrUnresolvedMethodsGiveNull()
        {
            Assert.Null(AgentAttriInFunction.GetCustom(typeof(AgentAttriInFunctionTests).GetMethod("Unmarked")));
            Assert.Null(AgentAttriInFunction.GetAttributeValue("NoDot"));
            Assert.Null(AgentAttriInFunction.GetAttributeValue("NoSuchType.Marked"));
        }
    }
}
