/*
 * Sprite asset names for the time picker skin, held as writable fields so
 * TimePickerLocalSkinSuite.Apply reads whatever values they have when it runs.
 */
namespace MeldeLor.UI
{
    public class TimePickerSkinDefine
    {
        public string PanelNormal = "时间选择_面板_文本框_normal";
        public string PanelHighlighted = "时间选择_面板_文本框_highlighted";
        public string PanelSelected = "时间选择_面板_文本框_selected";
        public string PanelPressed = "时间选择_面板_文本框_pressed";
        public string PanelDisabled = "时间选择_面板_文本框_disabled";

        public string TimeIcon = "图标_时间_纯_16px";
        public string CleanButtonNormal = "按钮_清空_normal";
        public string CleanButtonHighlighted = "按钮_清空_highlighted";
        public string CleanButtonPressed = "按钮_清空_pressed";
    }
}
