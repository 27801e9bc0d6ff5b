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
    }
}
