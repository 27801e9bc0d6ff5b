using System;
using System.Collections.Generic;
using NLua;

namespace AgentSystemExtension
{
    /// <summary>
    /// A Lua list (the values of keys 1, 2, ...) as an array of T, each value converted to T (numbers from Lua's
    /// long or double); missing from the tree, written from the agent components that pass Lua tables on.
    /// </summary>
    public static class LuaTableExtension
    {
        public static T[] LuaTable2Array<T>(this LuaTable table)
        {
            var list = new List<T>();
            if (table == null)
                return list.ToArray();
            for (long i = 1; table[i] != null; i++)
            {
                object value = table[i];
                list.Add(value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T)));
            }
            return list.ToArray();
        }
    }
}
