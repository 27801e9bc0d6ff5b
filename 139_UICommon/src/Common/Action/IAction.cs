namespace Common.Action
{
    /// <summary>
    ///     原子操作Action
    /// </summary>
    public interface IAction
    {
        /// <summary>
        ///     触发原子操作
        /// </summary>
        void Call(string luaString);
    }
}
