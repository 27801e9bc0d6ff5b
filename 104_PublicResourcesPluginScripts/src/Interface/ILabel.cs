namespace PublicResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// 可逐级筛选的组件接口
    /// </summary>
    public interface ILabel
    {
        /// <summary>
        /// 获取当前图书标签名
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 当前图书标签ID
        /// </summary>
        string ID { get; set; }
    }
}
