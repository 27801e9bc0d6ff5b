/*
 * Default asset names for each part of a volume control. The fields are public and writable, so
 * callers can change them before VolumeLocalSkin.Apply reads them.
 */
namespace MeldeLor.UI
{
    public class VolumeSkinDefine
    {
        public string BackgroundNormal = "音量调节器_面板_底板";
        public string FillNormal = "音量调节器_面板_当前区域值_normal";
        public string HandleNormal = "音量调节器_面板_滑块_normal";
        public string HandleDisabled = "音量调节器_面板_滑块_disabled";
        public string MuteNormal = "图标_静音_纯色_normal";
        public string PlayNormal = "图标_音量_纯色_normal";
        public string PlayDisable = "图标_音量_纯色_disabled";
    }
}
