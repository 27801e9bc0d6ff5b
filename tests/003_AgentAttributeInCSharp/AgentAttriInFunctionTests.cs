using AgentAttributeInCSharp;
using Xunit;

namespace Tests.AgentAttributeInCSharp
{
    public class AgentAttriInFunctionTests
    {
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.LuaCanAccess, FuncNetPro = FUNCNETPRO.ReliableBroadcast)]
        public void Marked() { }

        [Fact]
        public void ReadsMarkFromMethod()
        {
            var attr = AgentAttriInFunction.GetCustom(typeof(AgentAttriInFunctionTests).GetMethod("Marked"));
            Assert.Equal(LUAACCESSTYPE.LuaCanAccess, attr.LuaAccess);
        }
    }
}
