/*
 * Caches the Lua global CreateNewTable so C# can ask Lua for new tables. Init must run after that
 * function is defined and before any CreateTable call; CreateTable returns the function's first
 * result as a table.
 */
using NLua;

namespace AgentSystem
{
    public static class TableFactory
    {
        public static LuaFunction CreateTableFunc;

        public static void Init()
        {
            var globalTable = (AgentSystem.singleton._lua["_G"]) as LuaTable;
            CreateTableFunc = globalTable["CreateNewTable"] as LuaFunction;
            globalTable.Dispose();
        }

        public static LuaTable CreateTable()
        {
            return (CreateTableFunc.Call()[0] as LuaTable);
        }
    }
}
