namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 时间数据关键帧
    /// </summary>
    internal class DSKeyFrame
    {
        /// <summary>
        /// 时间
        /// </summary>
        public double key;
        /// <summary>
        /// 数据
        /// </summary>
        public string value;

        /// <summary>
        /// Holds a copy of one key/value pair. DSKeyFrames builds new ones on every lookup.
        /// </summary>
        public DSKeyFrame(double key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
