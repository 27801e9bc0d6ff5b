namespace Common
{
    /// <summary>
    /// 无参数返回的委托，方便跨平台
    /// </summary>
    public delegate void DelegateVoid();
}
