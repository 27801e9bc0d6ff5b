/*
 * Lists three callback kinds: FunctionName, LuaFunction and OnceFunction.
 */
namespace AgentSystemExtension
{
    public enum EventCallBackType
    {
        FunctionName,
        LuaFunction,
        OnceFunction,
    }
}
