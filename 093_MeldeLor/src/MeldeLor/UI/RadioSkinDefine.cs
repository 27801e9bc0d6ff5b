/*
 * Asset names for radio button states. Highlight and Pressed use the same asset, as do DefaultIcon
 * and Normal.
 */
namespace MeldeLor.UI
{
    public class RadioSkinDefine
    {
        public string Highlight { get; set; } = "单选框_面板_highlighted";
        public string Pressed { get; set; } = "单选框_面板_highlighted";
        public string Disable { get; set; } = "单选框_面板_disabled";
        public string DefaultIcon = "单选框_面板_normal";
        public string Normal = "单选框_面板_normal";
        public string Selected = "单选框_底板_selected";
        public string SelectedDisable = "单选框_底板_disabled_2";
    }
}
