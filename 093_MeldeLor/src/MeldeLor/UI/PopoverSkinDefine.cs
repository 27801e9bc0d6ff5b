/*
 * Image asset names the popover skin suite applies to each part.
 */
namespace MeldeLor.UI
{
    public class PopoverSkinDefine
    {
        public string Background = "气泡提示_面板_气泡底板01";
        public string Arrow = "气泡提示_面板_气泡底板02";
        public string Icon = "气泡提示_面板_气泡底板01";
    }
}
