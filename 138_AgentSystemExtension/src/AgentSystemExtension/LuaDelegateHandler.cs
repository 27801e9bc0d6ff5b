/*
 * Exposes a Lua function wrapped by NLua's LuaDelegate through typed C# overloads. Each overload
 * packs its parameters into InArgs and forwards them to the base CallFunction with the shared Args
 * and OutArgs arrays. Every call overwrites InArgs, so it holds only the latest call's inputs.
 */
using UnityEngine;
using NLua;
using NLua.Method;
using UnityEngine.EventSystems;

namespace AgentSystemExtension {
    public class LuaDelegateHandler : LuaDelegate
    {
        public object[] InArgs = null;
        /// <summary>
        /// Args and OutArgs stay empty and are passed unchanged to every call.
        /// </summary>
        public object[] Args = new object[] { };
        public int[] OutArgs = new int[] { };

        public string CallFunction(bool boolArg)
        {
            InArgs = new object[] { boolArg };
            // The cast throws InvalidCastException if the Lua function returns a non-string value;
            // a null result passes through as null.
            return (string)base.CallFunction(Args,InArgs,OutArgs);
        }

        public void CallFunction()
        {
            // An empty array rather than null is passed, so the base call gets zero inputs.
            InArgs = new object[] {  };
            base.CallFunction(Args, InArgs, OutArgs);
        }

        public void CallFunction(bool boolArg, string stringArg)
        {
            InArgs = new object[] { boolArg ,stringArg};
            base.CallFunction(Args, InArgs, OutArgs);
        }

        public void CallFunction(BaseEventData baseEventData)
        {
            InArgs = new object[] {baseEventData};
            base.CallFunction(Args, InArgs, OutArgs);
        }

        public void CallFunction(int intArgs)
        {
            InArgs = new object[] { intArgs };
            base.CallFunction(Args, InArgs, OutArgs);
        }

        public void CallFunction(float floatArgs)
        {
            // The float is boxed into the object array, so it reaches the base call as a boxed
            // float.
            InArgs = new object[] { floatArgs };
            base.CallFunction(Args, InArgs, OutArgs);
        }
        public void CallFunction(string stringArgs)
        {
            InArgs = new object[] { stringArgs };
            base.CallFunction(Args, InArgs, OutArgs);
        }
    }
}
