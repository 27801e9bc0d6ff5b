/*
 * Fill modes PreserveAdpect, Tiled, Filled and Sliced, stored as 0 to 3.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// 填充类型
    /// </summary>
    public enum FilledType
    {
        PreserveAdpect = 0,
        Tiled = 1,
        Filled = 2,
        Sliced = 3,
    }
}
