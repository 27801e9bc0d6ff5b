namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// Collection of pulleys that moves as a unit.
    /// </summary>
    public interface IPulleyGroup : IMove
    {
        /// <summary>
        /// 添加一个滑轮
        /// </summary>
        /// <param name="pulley"></param>
        void AddPulley(IPulley pulley);

        /// <summary>
        /// 移除指定滑轮
        /// </summary>
        /// <param name="pulley"></param>
        void RemovePulley(IPulley pulley);

        /// <summary>
        /// 移除指定id的滑轮
        /// </summary>
        /// <param name="pulleyId"></param>
        int RemovePulley(string pulleyId);

        /// <summary>
        /// 移除滑轮组中的所有滑轮
        /// </summary>
        void RemoveAllPulley();
    }
}
