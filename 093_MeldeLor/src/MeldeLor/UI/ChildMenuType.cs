/*
 * Submenu kinds: Button, Drop and Cascade, stored as 0 to 2.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// 子菜单类型
    /// </summary>
    public enum ChildMenuType
    {
        Button = 0,
        Drop = 1,
        Cascade = 2,
    }
}
