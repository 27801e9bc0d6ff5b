/*
 * Asset names for a progress bar's background and fill images.
 */
namespace MeldeLor.UI
{
    public class ProgressSkinDefine
    {
        public string Background { get; set; } = "加载进度条_面板_底部面板_纯色";
        public string Fill { get; set; } = "加载进度条_面板_当前值区域_纯色_normal";
    }
}
