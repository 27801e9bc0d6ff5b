namespace MeldeLor.UI
{
    /// <summary>
    /// 帧动画的播放方式
    /// </summary>
    public enum FrameAnimPlayType
    {
        /// <summary>
        /// Once is 0, the default value of an unassigned field.
        /// </summary>
        Once = 0,
        Loop = 1,
        // plays once when the runtime switches to Play mode (078)
        AutoPlay = 2,
    }
}
