namespace MeldeLor.UI
{
    /// <summary>
    /// 下拉框样式
    /// </summary>
    public enum DropDownStyle
    {
        /// <summary>
        /// Normal is 0, the default value of an unassigned field.
        /// </summary>
        Normal = 0,
        Image = 1,
        InputField = 2,
        // 028's drop-down control names the same modes so.
        NormalMode = Normal,
        ImageMode = Image,
        OtherMode = InputField,
    }
}
