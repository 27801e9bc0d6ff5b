namespace MeldeLor.UI
{
    /// <summary>
    /// 滑块错误信息
    /// </summary>
    public class SliderException
    {
        /// <summary>
        /// 最小值大于等于等于最大值
        /// </summary>
        public const string MinGreaterThanMax = "最小值不可以大于等于最大值";

        /// <summary>
        /// 最大值小于等最小值
        /// </summary>
        public const string MaxLessThanMix = "最大值不可以小于等于最小值";

        /// <summary>
        /// 滑块自动滑动，而不连续滑动
        /// </summary>
        public const string ErrorSegment = "分段至少2段";
    }
}
