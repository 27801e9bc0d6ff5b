namespace AISupport
{
    /// <summary>
    /// 槽值
    /// </summary>
    public class AISlot 
    {
        /// <summary>
        /// Only the normalised value is read from each slot object.
        /// </summary>
        public string normValue;
    }
}
