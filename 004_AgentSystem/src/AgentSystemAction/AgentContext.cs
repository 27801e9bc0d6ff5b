/*
 * Bridge to Lua's Run and Abort globals. AsyncRun starts a Lua function with arguments and returns
 * the status table that Run gives back. AsyncAbort passes that table to Abort. Both functions are
 * looked up lazily and cached once found.
 */
using AgentSystem;
using NLua;
using System;
using System.Collections.Generic;

namespace AgentSystemAction
{
    public class AgentContext
    {
        static AgentContext instance = new AgentContext();
        public static AgentContext Instance
        {
            get
            {
                return instance;
            }
        }
        LuaFunction asyncRunFunc = null;
        LuaFunction asyncAbortFunc = null;

        public LuaFunction AsyncRunFunc {
            get
            {
                // Stays null, and is looked up again on each access, until the Lua global exists.
                if (asyncRunFunc == null)
                {
                    asyncRunFunc = (AgentSystem.AgentSystem.singleton._lua.GetTable("_G")["Run"]) as LuaFunction;
                }
                return asyncRunFunc;
            }
        }

        public LuaFunction AsyncAbortFunc
        {
            get
            {
                if (asyncAbortFunc == null)
                {
                    asyncAbortFunc = (AgentSystem.AgentSystem.singleton._lua.GetTable("_G")["Abort"]) as LuaFunction;
                }
                return asyncAbortFunc;
            }
        }

        public LuaTable AsyncRun(LuaFunction action, object[] luaParams)
        {
            if (action == null)
                return null;

            if (luaParams != null && luaParams.Length > 0)
            {
                // Builds the argument list with the function first: params {3, "a"} become
                // Run(action, 3, "a"), while null or empty params call Run(action) alone. Returns
                // null if Run is missing or its first return value is not a table.
                object[] vals = new object[luaParams.Length + 1];
                vals[0] = action;
                luaParams.CopyTo(vals, 1);
                return (AsyncRunFunc?.Call(vals))?[0] as LuaTable;
            }
            return (AsyncRunFunc?.Call(action))?[0] as LuaTable;//call asyncTable
        }

        public void AsyncAbort(LuaTable asyncStatuc)
        {
            if (asyncStatuc == null)
                return;
            AsyncAbortFunc?.Call(asyncStatuc);
        }
    }
}
