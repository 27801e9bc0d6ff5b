/*
 * Picks which size is fixed: width and height, width only, or height only.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// 固定宽高方式
    /// </summary>
    public enum FixedHeighAndWidth
    {
        FixedWidthAndHigh = 0,
        FixedWidth = 1,
        FixedHeigh = 2,
    }
}
