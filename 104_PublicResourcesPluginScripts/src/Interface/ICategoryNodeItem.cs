namespace PublicResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// 前台电子图书管理界面展示 类别（标签）预制体
    /// </summary>
    public interface ICategoryNodeItem
    {
        #region Public Methods

        /// <summary>
        /// 设置节点名称
        /// </summary>
        /// <param name="strName"></param>
        void SetNodeName(string strName);

        #endregion Public Methods
    }
}
