/*
 * Forwards three strings to the inherited Lua delegate call. The same strings fill both argument
 * arrays, and an empty int array is passed as the third argument.
 */
using NLua;

namespace AgentSystem
{
    public class LuaBoolDelegateEventArgsHandler : NLua.Method.LuaDelegate
    {
        public void CallFunction(string s1, string s2, string s3)
        {
            object[] vArgs = new object[3];
            vArgs[0] = s1;
            vArgs[1] = s2;
            vArgs[2] = s3;
            object[] dArgs = new object[3];
            dArgs[0] = s1;
            dArgs[1] = s2;
            dArgs[2] = s3;
            int[] fromLua = new int[0];
            base.CallFunction(vArgs, dArgs, fromLua);
        }
    }
}
