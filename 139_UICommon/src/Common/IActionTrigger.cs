namespace Common
{
    /// <summary>
    ///     响应触发动作
    /// </summary>
    public interface IActionTrigger
    {
        /// <summary>
        ///     Lua触发函数
        /// </summary>
        string Method { get; set; }

        /// <summary>
        ///     触发Action
        /// </summary>
        void Fire();
    }
}
