namespace Common.Resource
{
    /// <summary>
    /// Sprite names of the select list's default skin pack (114's SelectListSkinSuite): the check icons of the radio and
    /// checkbox styles, the list's background and an item's highlight.
    /// </summary>
    public class SelectListSkinSuiteDefine
    {
        public string RadioSelect = "单选框_底板_selected";
        public string CheckboxSelect = "复选框_底板_selected";
        public string Background = "选择列表_面板_底板";
        public string Highlight = "选择列表_选项_highlighted";
    }
}
