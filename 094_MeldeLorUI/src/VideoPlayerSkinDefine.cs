namespace MeldeLor.UI
{
    /// <summary>
    /// Sprite names of the video player skin set: the top and bottom bars' background and the normal and
    /// highlighted (pressed) states of each button.
    /// </summary>
    public class VideoPlayerSkinDefine
    {
        public string TopBg = "视频播放器_面板_背景";
        public string BigPlayBtnNormal = "视频播放器_按钮_大播放_normal";
        public string BigPlayBtnHighlight = "视频播放器_按钮_大播放_highlighted";
        public string PlayBtnNormal = "视频播放器_按钮_播放_normal";
        public string PlayBtnHighlight = "视频播放器_按钮_播放_highlighted";
        public string PauseBtnNormal = "视频播放器_按钮_暂停_normal";
        public string PauseBtnHighlight = "视频播放器_按钮_暂停_highlighted";
        public string NextBtnNormal = "视频播放器_按钮_快进_normal";
        public string NextBtnHighlight = "视频播放器_按钮_快进_highlighted";
        public string BtnCloseNormal = "视频播放器_按钮_关闭_normal";
        public string BtnCloseHighlight = "视频播放器_按钮_关闭_highlighted";
        public string BtnClosePressed = "视频播放器_按钮_关闭_pressed";
        public string FullScreenBtnNormal = "视频播放器_按钮_全屏_normal";
        public string FullScreenBtnHighlight = "视频播放器_按钮_全屏_highlighted";
        public string LiteScreenBtnNormal = "视频播放器_按钮_退出全屏_normal";
        public string LiteScreenBtnHighlight = "视频播放器_按钮_退出全屏_highlighted";
    }
}
