/*
 * Six frame-rate choices for frame animation, named Eight through Hundred, stored 0 to 5.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// 帧动画的帧率
    /// </summary>
    public enum FrameAnimFpsType
    {
        Eight = 0,
        Sixteen = 1,
        TwentyFour = 2,
        Thirty = 3,
        Sixty = 4,
        Hundred = 5,
    }
}
