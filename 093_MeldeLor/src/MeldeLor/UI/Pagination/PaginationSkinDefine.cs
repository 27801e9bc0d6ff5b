/*
 * Default asset names for a page selector's two arrow buttons, one per button state. Each is a
 * settable property, so a skin can replace any single name.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// Asset names of a page selector's arrow buttons, one per interaction state.
    /// </summary>
    public class PaginationSkinDefine
    {
        /// <summary>
        /// The four Pre names go normal, highlighted, pressed, disabled, in the same order as the
        /// four Nxt names.
        /// </summary>
        public string PreBtnNormal { get; set; } = "页选择_按钮_上一页_normal";
        public string PreBtnHighlighted { get; set; } = "页选择_按钮_上一页_highlighted";
        public string PreBtnPressed { get; set; } = "页选择_按钮_上一页_pressed";
        public string PreBtnDisabled { get; set; } = "页选择_按钮_上一页_disabled";
        public string NxtBtnNormal { get; set; } = "页选择_按钮_下一页_normal";
        public string NxtBtnHighlighted { get; set; } = "页选择_按钮_下一页_highlighted";
        public string NxtBtnPressed { get; set; } = "页选择_按钮_下一页_pressed";
        public string NxtBtnDisabled { get; set; } = "页选择_按钮_下一页_disabled";
    }
}
