/*
 * Four binding directions; Default is 0, so an unset BindingMode reads as Default.
 */
namespace SRInteractiveBaseLib
{
    /// <summary>
    /// 绑定方向
    /// </summary>
    public enum BindingMode
    {
        Default,
        OneWay,
        TwoWay,
        OnewayToSource
    }
}
