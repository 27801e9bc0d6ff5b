using Common._3dpControl;


namespace Common.Serialize
{
    /// <summary>
    /// 组件堆栈
    /// </summary>
    public interface IControlListHandlerManager
    {
        /// <summary>
        ///     压入栈
        /// </summary>
        /// <param name="handler"></param>
        void Push(IControl handler);

        /// <summary>
        ///     出栈
        /// </summary>
        IControl Pop();

        /// <summary>
        ///     栈顶元素
        /// </summary>
        /// <returns></returns>
        IControl Peek();

        /// <summary>
        ///     栈元素数量
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 清空
        /// </summary>
        void Clear();
    }
}
