/*
 * Asset names for scrollbar parts: the handle, the background, two arrow buttons and the panel
 * block. Each button has normal, highlighted, pressed and disabled entries. For both arrows the
 * disabled entry names the same asset as pressed, and Background names the same asset as
 * PanelBlockNormal.
 */
namespace MeldeLor.UI
{
    public class ScrollbarSkinDefine
    {
        public string Handle = "滚动条_面板_拖拽滚动条_normal";
        public string Background = "滚动条_面板_快捷按钮底板_纯色_normal";
        public string LeftLevelArrowNormal = "图标_向下滚动_纯色_normal_14px";
        public string LeftLevelArrowHightLight = "图标_向下滚动_纯色_highlighted_14px";
        public string LeftLevelArrowPressed = "图标_向下滚动_纯色_pressed_14px";
        public string LeftLevelArrowDisabled = "图标_向下滚动_纯色_pressed_14px";
        public string RightLevelArrowNormal = "图标_向上滚动_纯色_normal_14px";
        public string RightLevelArrowHightLight = "图标_向上滚动_纯色_highlighted_14px";
        public string RightLevelArrowPressed = "图标_向上滚动_纯色_pressed_14px";
        public string RightLevelArrowDisabled = "图标_向上滚动_纯色_pressed_14px";
        public string PanelBlockNormal = "滚动条_面板_快捷按钮底板_纯色_normal";
        public string PanelBlockHightLight = "滚动条_面板_快捷按钮底板_纯色_highlighted";
        public string PanelBlockPressed = "滚动条_面板_快捷按钮底板_纯色_pressed";
        public string PanelBlockDisabled = "滚动条_面板_快捷按钮底板_纯色_disabled";
    }
}
