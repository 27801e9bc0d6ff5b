/*
 * Default skin names for an option, one per state: selected, highlight, pressed, disabled and
 * normal. Each is a settable property.
 */
namespace MeldeLor.UI
{
    public class OptionSkinDefine
    {
        public string Selected { get; set; } = "标签页_面板_selected";
        public string Highlight { get; set; } = "标签页_面板_纯色_highlighted";
        public string Pressed { get; set; } = "标签页_面板_纯色_pressed";
        public string Disable { get; set; } = "标签页_面板_纯色_disabled";
        public string Normal { get; set; } ="标签页_面板_纯色_normal";
    }
}
