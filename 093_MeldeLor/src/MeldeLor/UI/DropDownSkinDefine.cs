/*
 * Holds the default skin name strings for a dropdown, one per visual element and state:
 * background, arrow, panel block and select area. Every field is public and mutable, so any entry
 * can be overridden per instance.
 */
namespace MeldeLor.UI
{
    public class DropDownSkinDefine
    {
        public string Background = "下拉菜单_面板_下拉框_normal";
        public string DownLevelArrowNormal = "图标_向下箭头_normal_16px_02";
        public string DownLevelArrowHightLight = "图标_向下箭头_highlighted_16px_02";
        public string DownLevelArrowDisable = "图标_向下箭头_disabled_16px_02";

        /// <summary>
        /// Starts with the same value as Background.
        /// </summary>
        public string PanelBlockNormal = "下拉菜单_面板_下拉框_normal";
        public string PanelBlockHightLight = "下拉菜单_面板_下拉框_highlighted";
        public string PanelBlockPressed = "下拉菜单_面板_下拉框_pressed";
        public string PanelBlockDisabled = "下拉菜单_面板_下拉框_disabled";

        public string SelectAreaNormal = "下拉菜单_面板_选择列表";
        public string SelectAreaNormal_SMAL = "下拉菜单_面板_列表区域_normal";

    }
}
